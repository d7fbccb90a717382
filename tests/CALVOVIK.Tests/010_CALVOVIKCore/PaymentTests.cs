using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace CALVOVIK.Tests.App
{
    public class PaymentTests
    {
        /// <summary>The test's own call to its in-process server (the /test/... calls), returning the reply.</summary>
        internal static string TestCall(Backend backend, string pathAndQuery)
        {
            using var http = new HttpClient();
            var reply = http.GetStringAsync(backend.Server.BaseAddress + pathAndQuery).Result;
            Assert.Contains("\"code\":1", reply);
            return reply;
        }

        /// <summary>Marks the user's newest order paid, as WeChat's payment notification would.</summary>
        static void PayNewestOrder(Backend backend, string phone) =>
            TestCall(backend, "test/markPaid?out_trade_no=" + backend.Server.Store.Read(s =>
                s.Orders.Values.Where(o => o.user_uuid == s.UserByPhone(phone).uuid).OrderBy(o => o.created).Last().out_trade_no));

        /// <summary>A new user's app, logged in and on the user tab.</summary>
        internal static AppProcess OnTheUserTab(Backend backend, string phone, string nickName)
        {
            var app = backend.NewApp();
            backend.LogInNewUser(app, phone, nickName);
            app.Send("tap 我  的");
            return app;
        }

        static string ValidDate(Backend backend, string phone) =>
            backend.Server.Store.Read(s => s.UserByPhone(phone).valid_date.Value.ToLocalTime().ToString("yyyy-MM-dd"));

        [Fact]
        public void AMembershipOrderStaysUnpaidUntilPaidThenTheValidDateShowsAndOutlivesARestart()
        {
            using var backend = new Backend();
            using var app = OnTheUserTab(backend, "13800000091", "小一");
            var list = app.Send("run VIPCommand");
            Assert.Contains("ServiceListPage \"会员中心\"", list);
            Assert.Contains("Label \"未开通会员\"", list);
            Assert.Contains("Label \"¥78.00\"", list);
            app.Send("pick ListViewService 2");

            Assert.Contains("? [WeChat] 微信支付 prepayid=", app.Send("tap 微信支付"));
            var cancelled = app.Send("返回");
            Assert.Contains("answered errCode -2", cancelled);
            Assert.Contains("支付失败。", cancelled);
            Assert.Equal("NOTPAY", backend.Server.Store.Read(s => s.Orders.Values.Single().state));
            Assert.Null(backend.Server.Store.Read(s => s.UserByPhone("13800000091").valid_date));

            app.Send("tap 微信支付");
            PayNewestOrder(backend, "13800000091");
            var paid = app.Send("返回");
            Assert.Contains("支付成功。", paid);
            var validDate = ValidDate(backend, "13800000091");
            Assert.Contains("Label \"有效期至 " + validDate + "\"", paid);
            Assert.Contains("GET /cloud-bracelet/payment/hcWxPayOrder -> 1", backend.Console);
            Assert.Contains("有效期至 " + validDate, AppProcess.Line(app.Send("back"), "#LabelValidDate"));
            Assert.Equal(0, app.Quit());

            using var restart = backend.NewApp(app.DataDir);
            restart.Start();
            Assert.Contains("有效期至 " + validDate, AppProcess.Line(restart.Send("tap 我  的"), "#LabelValidDate"));
        }

        [Fact]
        public void TheMonthlyTestIsOrderedFromItsPageAndThePageHearsWhenThePaidOrderIsQueried()
        {
            using var backend = new Backend();
            using var app = OnTheUserTab(backend, "13800000092", "小二");
            var page = app.Send("run XJCommand");
            Assert.Contains("QuestionInfoPage", page);
            Assert.Contains("Label \"每月一测\"", page);

            app.Send("run InvokeActionCommand PSQI,5");
            var cancelled = app.Send("返回");
            Assert.Contains("answered errCode -2", cancelled);
            Assert.DoesNotContain("appPaySucceed()", cancelled);

            Assert.Contains("? [WeChat] 微信支付", app.Send("run InvokeActionCommand PSQI,5"));
            PayNewestOrder(backend, "13800000092");
            Assert.Contains("web view hybridWebView runs script: appPaySucceed()", app.Send("返回"));
            var order = backend.Server.Store.Read(s => s.Orders.Values.OrderBy(o => o.created).Last());
            Assert.Equal(("PSQI", "5", "SUCCESS"), (order.table_code, order.test_id, order.state));
            Assert.Contains("UserPage \"我  的\"", app.Send("run GoBackCommand"));
        }

        [Fact]
        public void CouponsAreListedByTypeAndUsingAnExchangeCouponExtendsTheValidDate()
        {
            using var backend = new Backend();
            using var app = OnTheUserTab(backend, "13800000093", "小三");
            Assert.Contains("Label \"暂无优惠券\"", app.Send("run GetCouponsCommand"));
            app.Send("back");

            var uuid = backend.Uuid("13800000093");
            TestCall(backend, $"test/addCoupon?user_uuid={uuid}&free_days=30&memo=gift");
            TestCall(backend, $"test/addCoupon?user_uuid={uuid}&value_fee=10&memo=cash");
            var code = backend.Server.Store.Read(s => s.Coupons.Single(c => c.coupon_type == 2).coupon_code);
            var list = app.Send("run GetCouponsCommand");
            Assert.Contains("2 item(s)", list);
            Assert.Contains("Label \"30天\"", list);
            Assert.Contains("Label \"兑换券\"", list);
            Assert.Contains("Label \"¥10\"", list);
            Assert.Contains("Label \"减现金券\"", list);

            var used = app.Send("run UseCouponCommand " + code);
            Assert.Contains("1 item(s)", used);
            Assert.DoesNotContain("兑换券", used);
            Assert.Contains("POST /cloud-bracelet/coupon/useCoupon -> 1", backend.Console);
            Assert.Contains("有效期至 " + ValidDate(backend, "13800000093"), AppProcess.Line(app.Send("back"), "#LabelValidDate"));
        }
    }
}
