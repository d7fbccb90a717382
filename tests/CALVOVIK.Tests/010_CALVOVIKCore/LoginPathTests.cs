using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace CALVOVIK.Tests.App
{
    public class LoginPathTests
    {
        /// <summary>
        /// Registers a password user through the server's HTTP API (no app page calls register), with a complete
        /// profile when asked.
        /// </summary>
        static void Register(Backend backend, string phone, string password, bool profile = false)
        {
            using var http = new HttpClient { BaseAddress = new Uri(backend.Server.BaseAddress + "cloud-bracelet/") };
            string Post(string path, Dictionary<string, string> form) =>
                http.PostAsync(path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;

            http.GetStringAsync("login/sendVcode?mobile_phone=" + phone).Wait();
            var reply = Post("login/register", new Dictionary<string, string>
            {
                ["mobile_phone"] = phone, ["vcode"] = backend.SmsCode(phone), ["username"] = "user" + phone, ["password"] = password,
            });
            Assert.Contains("\"code\":1", reply);
            if (profile)
            {
                var uuid = Regex.Match(reply, "\"uuid\":\"(\\w+)\"").Groups[1].Value;
                Assert.Contains("\"code\":1", Post("login/updateUserInfo", new Dictionary<string, string>
                {
                    ["user_uuid"] = uuid, ["nick_name"] = "小红", ["user_gender"] = "2", ["user_birth"] = "479174400", ["user_address"] = "11",
                }));
            }
        }

        [Fact]
        public async Task TheUserAgreementOpensFromTheLoginPageAndTheAboutPageFromTheUserTab()
        {
            using var backend = new Backend();
            Register(backend, "13900000031", "Pa55word", profile: true);
            using var app = backend.NewApp();
            app.Start();

            var agreement = app.Send("tap 《眠安用户协议和隐私政策》");
            Assert.Contains("WebViewPage \"知心宝用户协议和隐私政策\"", agreement);
            var address = backend.Server.BaseAddress + "vue-xm-examine/UserAgreement_calvovik.html";
            Assert.Contains("web view webView loads " + address, agreement);
            using (var http = new HttpClient())
                Assert.Contains("<h1>e睡眠用户协议和隐私政策</h1>", await http.GetStringAsync(address));
            Assert.Contains("LoginPage", app.Send("back"));

            app.Send("run ChangeLoginTypeCommand");
            app.Send("type MobilePhone 13900000031");
            app.Send("type VCodeEntry Pa55word");
            Assert.Contains("DeviceListPage", app.Send("tap btnLogin"));
            app.Send("tap 不绑定设备 >>");
            Assert.Contains("UserPage \"我  的\"", app.Send("tap 我  的"));
            var about = app.Send("tap 关于");
            Assert.Contains("AboutPage \"关于\"", about);
            Assert.Contains("Label \"e睡眠\"", about);
            Assert.Matches("Label \"版本 \\d+(\\.\\d+)+\"", about);
        }

        [Fact]
        public void PasswordLoginSwitchesTheLoginTypeAndLogsInWithTheMd5Password()
        {
            using var backend = new Backend();
            Register(backend, "13900000032", "secret123");
            using var app = backend.NewApp();
            app.Start();

            var mode = app.Send("run ChangeLoginTypeCommand");
            Assert.Contains("placeholder=\"输入密码\"", AppProcess.Line(mode, "#VCodeEntry"));
            Assert.EndsWith("(hidden)", AppProcess.Line(mode, "#btnTracking").Trim());

            app.Send("type MobilePhone 13900000032");
            app.Send("type VCodeEntry wrong-password");
            var refused = app.Send("tap btnLogin");
            Assert.Contains("登录失败。用户名或密码错误", refused);
            Assert.Contains("LoginPage", refused);

            Assert.Contains("text=\"*********\"", AppProcess.Line(app.Send("type VCodeEntry secret123"), "#VCodeEntry"));
            Assert.Contains("UpdateUserInfoPage", app.Send("tap btnLogin"));
            Assert.Contains("POST /cloud-bracelet/login/login -> -4 用户名或密码错误", backend.Console);
            Assert.Contains("POST /cloud-bracelet/login/login -> 1", backend.Console);
        }

        [Fact]
        public void WeChatLoginGoesThroughTheSignInServiceAndAsksTheNewUserForAPhone()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            var start = app.Start();
            Assert.EndsWith("(hidden)", AppProcess.Line(start, "#slThridLogin").Trim());

            var page = app.Send("run WeChatLoginCommand");
            Assert.Contains("[WeChat] SendAuth from WECHAT_APP_ID: answered errCode 0", page);
            Assert.Contains("登录成功", page);
            Assert.Contains("RegisterMobilePhonePage", page);
            Assert.Contains("你好！微信用户", page);
            var console = backend.Console;
            var token = console.IndexOf("GET /cloud-bracelet/weixinapp/getAccessTokenByCode -> 1", StringComparison.Ordinal);
            Assert.True(token >= 0, console);
            Assert.Contains("GET /cloud-bracelet/login/login -> 1", console.Substring(token));
        }
    }
}
