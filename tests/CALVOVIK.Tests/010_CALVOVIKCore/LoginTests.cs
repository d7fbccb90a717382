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
            Assert.Contains("MainPrismTabbedPage", backend.LogInNewUser(app, "13800000001", "小明"));
            Assert.Equal(0, app.Quit());

            using var restart = backend.NewApp(app.DataDir);
            var again = restart.Start();
            Assert.Contains("MainPrismTabbedPage", again);
            Assert.DoesNotContain("LoginPage", again);
            Assert.Contains("GET /cloud-bracelet/login/login -> 1", backend.Console);
            Assert.Contains("\"小明\"", AppProcess.Line(restart.Send("tap 我  的"), "#LabelUserName"));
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
