using Xunit;

namespace CALVOVIK.Tests.App
{
    public class AccountTests
    {
        /// <summary>Requests the code for the number on a phone-binding page and binds it.</summary>
        static string Bind(Backend backend, AppProcess app, string phone, string button)
        {
            app.Send("type MobilePhone " + phone);
            Assert.Contains("短信验证码已发送", app.Send("tap 获取验证码"));
            app.Send("type VCodeEntry " + backend.SmsCode(phone));
            return app.Send("tap " + button);
        }

        [Fact]
        public void AWeChatUserRegistersAPhoneThenBindsANumberOfAnotherAccountAndIsMergedIntoIt()
        {
            using var backend = new Backend();
            using (var other = backend.NewApp())
            {
                backend.LogInNewUser(other, "13800000041", "小红");
                Assert.Equal(0, other.Quit());
            }
            using var app = backend.NewApp();
            app.Start();

            var register = app.Send("run WeChatLoginCommand");
            Assert.Contains("RegisterMobilePhonePage", register);
            Assert.Contains("你好！微信用户", register);
            Assert.Contains("UpdateUserInfoPage", Bind(backend, app, "13800000042", "绑定"));
            Assert.Contains("POST /cloud-bracelet/login/bindMobilePhone -> 1", backend.Console);
            Assert.Contains("MainPrismTabbedPage", Backend.CompleteProfile(app, "小微"));

            app.Send("tap 我  的");
            Assert.Contains("EditUserInfoPage", app.Send("tap LabelUserName"));
            Assert.Contains("BindMobilePhonePage", app.Send("tap 手机"));
            Assert.Contains("该手机号码已绑定其他账户，是否合并到该账户？", Bind(backend, app, "13800000041", "绑  定"));
            var merged = app.Send("合并");
            Assert.Contains("绑定手机号码成功", merged);
            Assert.Contains("MainPrismTabbedPage", merged);
            var user = app.Send("tap 我  的");
            Assert.Contains("\"小红\"", AppProcess.Line(user, "#LabelUserName"));
            Assert.Contains("138****0041", AppProcess.Line(user, "#LabelMobilePhone"));
            Assert.Contains("POST /cloud-bracelet/login/bindMobilePhone -> -12", backend.Console);
            Assert.Contains("POST /cloud-bracelet/login/mergeAccount -> 1", backend.Console);
        }

        [Fact]
        public void LogoutAsksFirstThenTheUserTabShowsTheLoginEntryAndARestartTheLoginPage()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            backend.LogInNewUser(app, "13800000043", "小刚");
            Assert.Contains("\"小刚\"", AppProcess.Line(app.Send("tap 我  的"), "#LabelUserName"));

            Assert.Contains("是否要退出当前账号?", app.Send("tap 注销用户"));
            Assert.Contains("\"小刚\"", AppProcess.Line(app.Send("取消"), "#LabelUserName"));
            app.Send("tap 注销用户");
            var loggedOut = app.Send("退出");
            Assert.Contains("\"立即登录\"", AppProcess.Line(loggedOut, "#LabelUserName"));
            Assert.EndsWith("(hidden)", AppProcess.Line(loggedOut, "注销用户").Trim());
            Assert.Contains("LoginPage", app.Send("tap 立即登录"));
            Assert.Equal(0, app.Quit());

            using var restart = backend.NewApp(app.DataDir);
            var again = restart.Start();
            Assert.Contains("LoginPage", again);
            Assert.DoesNotContain("MainPrismTabbedPage", again);
        }

        [Fact]
        public void ADeepLinkWithAUsersUuidLogsThatUserInOnAFreshStart()
        {
            using var backend = new Backend();
            using (var first = backend.NewApp())
            {
                backend.LogInNewUser(first, "13800000044", "小明");
                Assert.Equal(0, first.Quit());
            }
            var uuid = backend.Uuid("13800000044");

            using var app = backend.NewApp();
            Assert.Contains("MainPrismTabbedPage", app.Start("sleep://sleepapp.example/openwith?uuid=" + uuid));
            var user = app.Send("tap 我  的");
            Assert.Contains("\"小明\"", AppProcess.Line(user, "#LabelUserName"));
            Assert.Contains("138****0044", AppProcess.Line(user, "#LabelMobilePhone"));
            Assert.Contains("GET /cloud-bracelet/login/login -> 1", backend.Console);
        }
    }
}
