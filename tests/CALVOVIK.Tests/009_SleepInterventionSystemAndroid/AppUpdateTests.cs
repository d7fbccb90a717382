using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CALVOVIK.Server;
using SelreLix.Droid.Net;
using Xunit;

namespace CALVOVIK.Tests.App
{
    public class AppUpdateTests
    {
        static void Publish(Backend backend, string version, int isForce, byte[] apk, string fileName = "esleep_v1.0.1.0_release.apk") =>
            backend.Publish(new UpdateRecord { version = version, is_force = isForce, memo = "修复已知问题" }, fileName, apk);

        [Fact]
        public void OnlyANewerAppVersionIsOfferedDownloadedIntoTheSdCardFolderAndInstalled()
        {
            var apk = new byte[4096];
            new System.Random(7).NextBytes(apk);
            using var backend = new Backend();
            Publish(backend, "0", 0, apk);
            using var app = backend.NewApp();
            Assert.DoesNotContain("发现新版", backend.LogInNewUser(app, "13800000102", "小新"));
            Assert.Equal(0, app.Quit());

            Publish(backend, "1", 0, apk);   // the app's own build
            var same = backend.NewApp(app.DataDir);   // not disposed: that would delete the data folder
            Assert.DoesNotContain("发现新版", same.Start());
            Assert.Equal(0, same.Quit());

            Publish(backend, "2", 1, apk);
            using var newer = backend.NewApp(app.DataDir);
            Assert.Contains("? alert: 发现新版v1.0.1.0可以下载啦！ 修复已知问题 [升级] (forced upgrade: no cancel)", newer.Start());
            var installed = newer.Send("升级");
            var path = Path.Combine(app.DataDir, "files", "SDCard", "com.example.esleep.apk");
            Assert.Contains("下载完成，请点击安装", installed);
            Assert.Contains($"install page: ACTION_VIEW {path}", installed);
            Assert.Equal(apk, File.ReadAllBytes(path));
            newer.Quit();

            Publish(backend, "3", 0, apk, "esleep_1.0.2.0_release.apk");   // the version name without its v
            using var unmarked = backend.NewApp(app.DataDir);
            Assert.Contains("? alert: 发现新版v1.0.2.0可以下载啦！", unmarked.Start());
        }

        [Fact]
        public async Task ADownloadThatBrokeOffIsNotTakenForTheFinishedFile()
        {
            var apk = new byte[100];
            new System.Random(7).NextBytes(apk);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/esleep.apk";
            _ = Task.Run(async () =>
            {
                foreach (var sent in new[] { 10, 100 })   // the first reply breaks off after 10 of its 100 bytes
                {
                    using var client = await listener.AcceptTcpClientAsync();
                    var stream = client.GetStream();
                    var request = new StreamReader(stream);
                    while (!string.IsNullOrEmpty(await request.ReadLineAsync())) { }
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 100\r\nConnection: close\r\n\r\n"));
                    await stream.WriteAsync(apk, 0, sent);
                }
            });
            var folder = Path.Combine(Path.GetTempPath(), "calvovik-test-" + Guid.NewGuid().ToString("N"));
            var service = new DownloadService();
            try
            {
                await Assert.ThrowsAnyAsync<IOException>(() => service.StartDownload(url, "esleep.apk", null, false, folder));
                Assert.Equal(100, await service.StartDownload(url, "esleep.apk", null, false, folder));
                Assert.True(service.IsFinished);
                Assert.Equal(apk, File.ReadAllBytes(Path.Combine(folder, "esleep.apk")));
            }
            finally
            {
                listener.Stop();
                Directory.Delete(folder, true);
            }
        }
    }
}
