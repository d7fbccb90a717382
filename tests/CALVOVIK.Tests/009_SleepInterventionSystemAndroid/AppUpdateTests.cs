using System.IO;
using CALVOVIK.Server;
using Xunit;

namespace CALVOVIK.Tests.App
{
    public class AppUpdateTests
    {
        static void Publish(Backend backend, string version, int isForce, byte[] apk) =>
            backend.Publish(new UpdateRecord { version = version, is_force = isForce, memo = "修复已知问题" }, "esleep_v1.0.1.0_release.apk", apk);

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
        }
    }
}
