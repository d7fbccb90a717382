using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CALVOVIK.Server;

namespace CALVOVIK.Tests.App
{
    /// <summary>
    /// The web backend's replacement, in-process on a free loopback port; its console (with the SMS lines) kept.
    /// </summary>
    public sealed class Backend : IDisposable
    {
        private readonly StringWriter _console = new StringWriter();

        public BackendServer Server { get; }

        public Backend()
        {
            Server = BackendServer.StartAsync("http://127.0.0.1:0", TextWriter.Synchronized(_console)).GetAwaiter().GetResult();
        }

        public string Console => _console.ToString();

        /// <summary>The last SMS code the server sent to the phone.</summary>
        public string SmsCode(string phone) =>
            Regex.Matches(Console, $@"\[SMS\] {phone}: (\d+)").Last().Groups[1].Value;

        /// <summary>An app process pointed at this backend.</summary>
        public AppProcess NewApp(string dataDir = null) => new AppProcess(dataDir) { ApiUri = Server.BaseAddress };

        public void Dispose() => Server.Dispose();
    }
}
