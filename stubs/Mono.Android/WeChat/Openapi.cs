// Stand-in for the WeChat app behind the OpenSDK's IWXAPI: it answers each request and Android hands the answer to the app's wxapi entry activity.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Com.Tencent.MM.Opensdk.Modelbase;
using Com.Tencent.MM.Opensdk.Modelbiz;
using Com.Tencent.MM.Opensdk.Modelmsg;
using Com.Tencent.MM.Opensdk.Modelpay;
using Java.Interop;

namespace Com.Tencent.MM.Opensdk.Openapi
{
    public interface IWXAPIEventHandler : IJavaObject, IDisposable, IJavaPeerable
    {
        void OnReq(BaseReq p0);
        void OnResp(BaseResp p0);
    }

    public interface IWXAPI : IJavaObject, IDisposable, IJavaPeerable
    {
        bool IsWXAppInstalled { get; }
        int WXAppSupportAPI { get; }
        bool HandleIntent(Intent p0, IWXAPIEventHandler p1);
        bool RegisterApp(string p0);
        bool SendReq(BaseReq p0);
    }

    public class WXAPIFactory : Java.Lang.Object
    {
        public static IWXAPI CreateWXAPI(Context context, string appId, bool checkSignature) => new WXApi(context, appId);
    }

    // WeChat pay: its page stays in front until the next input line (the user coming back), then it answers paid (0) when
    // the order is paid at WeChat pay's side, which the replacement server at CALVOVIK_API_URI stands in for (only a test's
    // own /test/markPaid pays there), else "cancelled by the user" (-2). In-process tests may set the next answer instead.
    public static class WXPayStandIn
    {
        private static readonly List<BaseReq> Sent = new List<BaseReq>();

        public static int? NextPayResult { get; set; }

        // Every request the app sent to WeChat, in order.
        public static IReadOnlyList<BaseReq> Requests
        {
            get
            {
                lock (Sent)
                {
                    return Sent.ToArray();
                }
            }
        }

        internal static void Record(BaseReq req)
        {
            lock (Sent)
            {
                Sent.Add(req);
            }
        }

        internal static async Task<int> TakePayResultAsync(string prepayId)
        {
            int? next;
            lock (Sent)
            {
                next = NextPayResult;
                NextPayResult = null;
            }
            return next ?? (await IsPaidAsync(prepayId) ? 0 : -2);
        }

        private static async Task<bool> IsPaidAsync(string prepayId)
        {
            var server = Environment.GetEnvironmentVariable("CALVOVIK_API_URI");
            if (string.IsNullOrEmpty(server))
            {
                return false;
            }
            try
            {
                using var http = new HttpClient();
                var reply = await http.GetStringAsync(server + "cloud-bracelet/payment/orderQuery?prepay_id=" + Uri.EscapeDataString(prepayId ?? ""));
                using var json = JsonDocument.Parse(reply);
                return json.RootElement.GetProperty("data").TryGetProperty("trade_state", out var state) && state.GetString() == "SUCCESS";
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }
    }

    internal sealed class WXApi : Java.Lang.Object, IWXAPI
    {
        private const string RespExtra = "_wxapi_baseresp";
        private readonly Context _context;
        private readonly string _appId;

        internal WXApi(Context context, string appId)
        {
            _context = context;
            _appId = appId;
        }

        public bool IsWXAppInstalled => true;

        // A current WeChat (timeline sharing needs >= 0x21020001).
        public int WXAppSupportAPI => 0x28000000;

        public bool RegisterApp(string appId)
        {
            StandIn.Print($"[WeChat] app {appId} registered");
            return true;
        }

        // WeChat comes to the front, answers, and starts <package>.wxapi.WXEntryActivity (WXPayEntryActivity for pay) with the answer.
        public bool SendReq(BaseReq req)
        {
            WXPayStandIn.Record(req);
            if (req is PayReq pay)
            {
                AnswerPay(pay);
                return true;
            }
            BaseResp resp = Answer(req);
            if (resp == null)
            {
                return false;
            }
            Deliver(req, resp);
            return true;
        }

        private async void AnswerPay(PayReq pay)
        {
            await Xamarin.Forms.Platform.Text.TextConsole.Ask($"[WeChat] 微信支付 prepayid={pay.PrepayId} partnerid={pay.PartnerId}: any line returns to the app");
            Deliver(pay, new PayResp { MyErrCode = await WXPayStandIn.TakePayResultAsync(pay.PrepayId) });
        }

        private void Deliver(BaseReq req, BaseResp resp)
        {
            resp.Transaction = req.Transaction;
            string entry = _context.PackageName + (resp is PayResp ? ".wxapi.WXPayEntryActivity" : ".wxapi.WXEntryActivity");
            StandIn.Print($"[WeChat] {req.GetType().DeclaringType?.Name ?? req.GetType().Name} from {_appId}: answered errCode {resp.MyErrCode} to {entry}");
            ActivityThread.Post(() =>
            {
                ActivityThread.MoveTaskToBack();
                var intent = new Intent().SetClassName(_context.PackageName, entry);
                intent.ExtraValues[RespExtra] = resp;
                ActivityThread.Start(intent, true);
            });
        }

        public bool HandleIntent(Intent intent, IWXAPIEventHandler handler)
        {
            if (intent == null || !intent.ExtraValues.TryGetValue(RespExtra, out var value) || !(value is BaseResp resp))
            {
                return false;
            }
            handler.OnResp(resp);
            return true;
        }

        private static BaseResp Answer(BaseReq req)
        {
            switch (req)
            {
                case SendAuth.Req auth:
                    return new SendAuth.Resp { Code = "wx-code-" + Guid.NewGuid().ToString("N"), State = auth.State, Lang = "zh_CN", Country = "CN" };
                case SubscribeMessage.Req subscribe:
                    return new SubscribeMessage.Resp { OpenId = "wx-openid-standin", TemplateID = subscribe.TemplateID, Scene = subscribe.Scene, Reserved = subscribe.Reserved, Action = "confirm" };
                case WXLaunchMiniProgram.Req _:
                    return new WXLaunchMiniProgram.Resp();
                case SendMessageToWX.Req send:
                    var program = send.Message?.MediaObject as WXMiniProgramObject;
                    StandIn.Print($"[WeChat] share to chat: \"{send.Message?.Title}\" mini-program {program?.UserName} {program?.Path} ({send.Message?.ThumbData?.Count ?? 0}-byte thumbnail), transaction {send.Transaction}");
                    return new SendMessageToWX.Resp();
                default:
                    return null;
            }
        }
    }
}
