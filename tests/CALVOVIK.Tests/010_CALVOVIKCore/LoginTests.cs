using Xunit;

namespace CALVOVIK.Tests.App
{
    public class LoginTests
    {
        [Fact]
        public void SmsLoginCompletesTheProfileThenOpensTheMainTabsAgainAfterARestart()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            app.Start();

            app.Send("type MobilePhone 13800000001");
            Assert.Contains("短信验证码已发送", app.Send("tap btnTracking"));
            app.Send("type VCodeEntry " + backend.SmsCode("13800000001"));
            var page = app.Send("tap btnLogin");
            Assert.Contains("UpdateUserInfoPage", page);

            app.Send("type 输入昵称 小明");
            app.Send("tap 性    别");
            app.Send("pick GenderPicker 男");
            app.Send("tap 生    日");
            app.Send("pick DatePicker 1990/5/20");
            app.Send("tap 居住地");
            app.Send("pick AddressPicker 城市/大城市");
            Assert.Contains("DeviceListPage", app.Send("tap 保存"));
            Assert.Contains("MainPrismTabbedPage", app.Send("tap 不绑定设备 >>"));
            Assert.Equal(0, app.Quit());

            using var restart = backend.NewApp(app.DataDir);
            var again = restart.Start();
            Assert.Contains("MainPrismTabbedPage", again);
            Assert.DoesNotContain("LoginPage", again);
            Assert.Contains("GET /cloud-bracelet/login/login -> 1", backend.Console);
        }

        [Fact]
        public void AWrongSmsCodeIsRefusedAndTheLoginPageStays()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            app.Start();

            Assert.EndsWith("(disabled)", AppProcess.Line(app.Send("type MobilePhone 12345"), "#btnTracking").Trim());
            app.Send("type MobilePhone 13800000002");
            app.Send("tap btnTracking");
            var wrong = backend.SmsCode("13800000002") == "000000" ? "111111" : "000000";
            app.Send("type VCodeEntry " + wrong);
            var page = app.Send("tap btnLogin");

            Assert.Contains("验证码错误", page);
            Assert.Contains("LoginPage", page);
        }
    }
}
