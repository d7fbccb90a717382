using System;
using System.IO;
using CALVOVIK.Core.DAL;
using SQLite;
using Xunit;

namespace CALVOVIK.Tests.App
{
    public class CrashReportTests
    {
        [Fact]
        public void AFailedReportUploadAtStartIsPostedToBugly()
        {
            string stoppedServer;
            using (var backend = new Backend())
                stoppedServer = backend.Server.BaseAddress;
            using var app = new AppProcess { ApiUri = stoppedServer };
            Directory.CreateDirectory(Path.Combine(app.DataDir, "files"));
            using (var db = new SQLiteConnection(Path.Combine(app.DataDir, "files", "sleep.db3"), storeDateTimeAsTicks: true))
            {
                db.CreateTable<BraceletReport>();
                db.Insert(new BraceletReport { bracelet_id = "A1B2C3", start_time = DateTime.Now.AddMinutes(-10), end_time = DateTime.Now, hr_avg = 72 });
            }

            var output = app.Start();

            Assert.Contains("[java] com.talrenor.agent.BuglyAgentHelper.init(MainActivity)", output);
            Assert.Contains("[java] com.talrenor.agent.BuglyAgentHelper.postCatchedException(System.Exception: SubmitMattressData failed.", output);
            Assert.Contains("Connection refused", AppProcess.Line(output, "---> System.Net.WebException"));
        }
    }
}
