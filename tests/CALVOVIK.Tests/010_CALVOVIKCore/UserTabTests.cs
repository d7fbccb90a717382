using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace CALVOVIK.Tests.App
{
    public class UserTabTests
    {
        [Fact]
        public void TheMiniProgramShareCarriesTheUsersQRCodeAndLoggedOutLeadsToTheLoginPage()
        {
            using var backend = new Backend();
            using var app = PaymentTests.OnTheUserTab(backend, "13800000094", "小四");
            var code = backend.Server.Store.Read(s => s.UserByPhone("13800000094").qrcode);
            var shared = app.Send("run ShareMiniprogramCommand");
            Assert.Contains($"[WeChat] share to chat: \"想了解小四的睡眠情况吗？点击查看\" mini-program YOUR_MINIPROGRAM_ID /pages/home/home?code={code}&name=小四", shared);
            Assert.Contains("[WeChat] SendMessageToWX from WECHAT_APP_ID: answered errCode 0", shared);
            string Transaction(string output) => Regex.Match(output, "transaction (miniProgram\\d+)").Groups[1].Value;
            Assert.NotEqual(Transaction(shared), Transaction(app.Send("run ShareMiniprogramCommand")));   // each share its own

            app.Send("tap 注销用户");
            app.Send("退出");
            var loggedOut = app.Send("run ShareMiniprogramCommand");
            Assert.Contains("请先登录再分享e关怀", loggedOut);
            Assert.Contains("LoginPage", loggedOut);
        }

        [Fact]
        public async Task TheFAQPageLoadsItsPageFromTheServerAndOpensTheFeedbackPage()
        {
            using var backend = new Backend();
            using var app = PaymentTests.OnTheUserTab(backend, "13800000095", "小五");
            var faq = app.Send("run FAQCommand");
            Assert.Contains("FAQPage \"帮助反馈\"", faq);
            var address = backend.Server.BaseAddress + "vue-xm-examine/faqinfo.html";
            Assert.Contains("web view webView loads " + address, faq);
            using (var http = new HttpClient())
                Assert.Contains("<h1>常见问题</h1>", await http.GetStringAsync(address));
            Assert.Contains("FeedbackPage \"留言反馈\"", app.Send("run LiveChatCommand"));
        }

        [Fact]
        public void TheThemeSwapsBetweenLightAndDarkAndTheChoiceOutlivesARestart()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            backend.LogInNewUser(app, "13800000096", "小六");
            // logged out and in again, then back past the login page to the first tabs: the second tabs are gone
            app.Send("tap 我  的");
            app.Send("tap 注销用户");
            app.Send("退出");
            app.Send("tap LabelUserName");
            app.Send("type MobilePhone 13800000096");
            app.Send("tap btnTracking");
            app.Send("type VCodeEntry " + backend.SmsCode("13800000096"));
            app.Send("tap btnLogin");
            app.Send("tap 不绑定设备 >>");
            Assert.Contains("LoginPage", app.Send("back"));
            Assert.Contains("Image [UserPage_Button_Enter]", app.Send("back"));
            var dark = app.Send("run AnimationCommand");
            Assert.Single(Regex.Matches(dark, Regex.Escape("web view hybridWebView runs script: appChangeNight()")));
            Assert.Contains("Image [UserPage_Button_Enter_White]", dark);
            Assert.Equal(0, app.Quit());

            using var restart = backend.NewApp(app.DataDir);
            Assert.Contains("runs script: appChangeNight()", restart.Start());
            Assert.Contains("Image [UserPage_Button_Enter_White]", restart.Send("tap 我  的"));
            var light = restart.Send("run AnimationCommand");
            Assert.Contains("runs script: appChangeDay()", light);
            Assert.Contains("Image [UserPage_Button_Enter]", light);
        }

        [Fact]
        public void TheProfilePageShowsTheUsersQRCodeOnItsOwnPage()
        {
            using var backend = new Backend();
            using var app = PaymentTests.OnTheUserTab(backend, "13800000097", "小七");
            Assert.Contains("EditUserInfoPage", app.Send("tap LabelUserName"));
            var page = app.Send("run ShowQRCodeCommand");
            Assert.Contains("QRCodePage \"我的二维码\"", page);
            var code = backend.Server.Store.Read(s => s.UserByPhone("13800000097").qrcode);
            Assert.Contains($"\"{code}\"", AppProcess.Line(page, "#LabelQRCode"));
        }
    }
}
