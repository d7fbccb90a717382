using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CALVOVIK.Server;
using Xunit;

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
            Server = BackendServer.StartAsync("http://127.0.0.1:0", TextWriter.Synchronized(_console), testCalls: true).GetAwaiter().GetResult();
        }

        public string Console => _console.ToString();

        /// <summary>The last SMS code the server sent to the phone.</summary>
        public string SmsCode(string phone) =>
            Regex.Matches(Console, $@"\[SMS\] {phone}: (\d+)").Last().Groups[1].Value;

        public string Uuid(string phone) => Server.Store.Read(s => s.UserByPhone(phone).uuid);

        /// <summary>The back office publishes an update (its file served by the server).</summary>
        public void Publish(UpdateRecord update, string fileName, byte[] file) =>
            Server.Store.Read(st => st.Publish(update, Server.BaseAddress, new[] { (fileName, file) }));

        /// <summary>An app process pointed at this backend.</summary>
        public AppProcess NewApp(string dataDir = null) => new AppProcess(dataDir) { ApiUri = Server.BaseAddress };

        /// <summary>Fills the profile page (UpdateUserInfoPage), saves, skips the band; returns the main tabs as printed
        /// (or, not skipping the band, the device list).</summary>
        public static string CompleteProfile(AppProcess app, string nickName, bool skipBand = true)
        {
            app.Send("type 输入昵称 " + nickName);
            app.Send("tap 性    别");
            app.Send("pick GenderPicker 女");
            app.Send("tap 生    日");
            app.Send("pick DatePicker 1990/5/20");
            app.Send("tap 居住地");
            app.Send("pick AddressPicker 城市/大城市");
            var deviceList = app.Send("tap 保存");
            Assert.Contains("DeviceListPage", deviceList);
            return skipBand ? app.Send("tap 不绑定设备 >>") : deviceList;
        }

        /// <summary>A new user's SMS login and profile, up to the main tabs.</summary>
        public string LogInNewUser(AppProcess app, string phone, string nickName, bool skipBand = true)
        {
            app.Start();
            app.Send("type MobilePhone " + phone);
            Assert.Contains("短信验证码已发送", app.Send("tap btnTracking"));
            app.Send("type VCodeEntry " + SmsCode(phone));
            Assert.Contains("UpdateUserInfoPage", app.Send("tap btnLogin"));
            return CompleteProfile(app, nickName, skipBand);
        }

        public void Dispose() => Server.Dispose();
    }
}
