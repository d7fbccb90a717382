/*
 * Process-wide wrapper around the SDK's IWXAPI: Initialize creates and registers the API for an
 * app id using the current activity, and then the request methods build SDK request objects and
 * send them. Results come back through WXActivity and WXPayActivity, which call the internal
 * Notify and On methods here to raise the public events. Authorization attaches a random state
 * string kept in REQ_STATE, and OnAuthorizationResp rejects a successful reply whose state
 * differs. LaunchMiniProgram, RequestPay and ShareMiniProgram call _api directly, so Initialize
 * must run before them.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Com.Tencent.MM.Opensdk.Modelbiz;
using Com.Tencent.MM.Opensdk.Modelmsg;
using Com.Tencent.MM.Opensdk.Openapi;
using WeChat.Core;
using WeChat.Core.Enums;
using WeChat.Core.Event;
using WeChat.Core.Req;
using WeChat.Core.Resp;


namespace WeChat.Android
{
    public class WeChatHelper : IWeChatHelper
    {
        /// <summary>
        /// Created on first GetInstance call and then reused, so the activities and the app share
        /// one helper and its event subscribers.
        /// </summary>
        private static WeChatHelper _instance;


        /// <summary>
        /// Kept from Initialize because RequestPay must send the same app id in every payment
        /// request.
        /// </summary>
        private string _appId;
        private IWXAPI _api;
        #region AuthorizationResponsed
        internal void NotifyAuthorizationResponsed(AuthorizationResp resp)
        {
            // The null-conditional Invoke makes a notification with no subscribers a no-op, and
            // each Notify method follows this pattern.
            AuthorizationResponsed?.Invoke(this, new WeChatResponseEventArgs<AuthorizationResp>(resp));
        }

        /// <summary>
        /// 授权回调
        /// </summary>
        public event EventHandler<WeChatResponseEventArgs<AuthorizationResp>> AuthorizationResponsed;
        #endregion

        #region MiniProgramLaunched
        internal void NotifyMiniProgramLaunched(LaunchMiniProgramResp resp)
        {
            MiniProgramLaunched?.Invoke(this, new WeChatResponseEventArgs<LaunchMiniProgramResp>(resp));
        }

        /// <summary>
        /// 打开小程序回调
        /// </summary>
        public event EventHandler<WeChatResponseEventArgs<LaunchMiniProgramResp>> MiniProgramLaunched;
        #endregion

        #region MessageFromWX
        public event EventHandler<GetMessageFromWXEventArgs> GetMessageFromWX;


        #endregion

        #region MessageSubscribed
        internal void NotifyMessageSubscribed(SubscribeMessageResp resp)
        {
            MessageSubscribed?.Invoke(this, new WeChatResponseEventArgs<SubscribeMessageResp>(resp));
        }

        /// <summary>
        /// 订阅通知
        /// </summary>
        public event EventHandler<WeChatResponseEventArgs<SubscribeMessageResp>> MessageSubscribed;
        #endregion

        #region Paid
        internal void NotifyPaid(PayResp resp)
        {
            Paid?.Invoke(this, new WeChatResponseEventArgs<PayResp>(resp));
        }
        /// <summary>
        /// 付款回调
        /// </summary>
        public event EventHandler<WeChatResponseEventArgs<PayResp>> Paid;
        #endregion

        #region MessageSentToWX

        internal void NotifyMessageSentToWX(SendMessageToWXResp resp)
        {
            MessageSentToWX?.Invoke(this, new WeChatResponseEventArgs<SendMessageToWXResp>(resp));
        }

        public event EventHandler<WeChatResponseEventArgs<SendMessageToWXResp>> MessageSentToWX;
        #endregion
        public static WeChatHelper GetInstance()
        {
            // Creation is lazy and unconditional, so GetInstance never returns null.
            if (_instance == null)
            {
                _instance = new WeChatHelper();
            }

            return _instance;
        }


        /// <summary>
        /// Both capability checks report false before Initialize has set _api.
        /// </summary>
        public bool IsWXAppInstalled => _api != null && _api.IsWXAppInstalled;

        /// <summary>
        /// Support is decided by comparing the installed app's reported API level against a fixed
        /// minimum.
        /// </summary>
        public bool SupportTimeline => _api != null && _api.WXAppSupportAPI >= 553779201;
        public bool HandleIntent(Intent intent, IWXAPIEventHandler handler)
        {
            return this._api != null && this._api.HandleIntent(intent, handler);
        }

        /// <summary>
        /// 微信初始化
        /// </summary>
        /// <param name="appId">appId</param>
        /// <param name="para">参数</param>
        /// <returns></returns>
        public bool Initialize(string appId, string para = "")
        {
            // Checked first so a missing current activity throws before _appId or _api change.
            if (Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity == null)
                throw new NullReferenceException("CrossCurrentActivity.Current.Activity cannot be null.");
            _appId = appId;
            _api = WXAPIFactory.CreateWXAPI(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, _appId, true);
            // Calling Initialize again replaces _api with a new instance and returns that
            // registration's result.
            return _api.RegisterApp(_appId);
        }

        /// <summary>
        /// 请求获取用户的信息。
        /// </summary>
        public void RequestUserInfo()
        {
            SendAuthReq("snsapi_userinfo");
        }

        /// <summary>
        /// 打开小程序
        /// </summary>
        /// <param name="miniProgramId">小程序原始Id</param>
        /// <param name="path">拉起小程序页面的可带参路径，不填默认拉起小程序首页，对于小游戏，可以只传入 query 部分，来实现传参效果，如：传入 "?foo=bar"。</param>
        /// <param name="miniprogramType">要打开小程序版本。</param>
        public void LaunchMiniProgram(string miniProgramId, string path,
            MiniprogramType miniprogramType)
        {
            var req = new WXLaunchMiniProgram.Req
            {
                UserName = miniProgramId,
                Path = path,
                MiniprogramType = (int)miniprogramType
            };

            _api.SendReq(req);
        }

        /// <summary>
        /// 向微信发送请求
        /// </summary>
        /// <param name="scope">应用授权作用域</param>
        private void SendAuthReq(string scope)
        {
            // Each auth request draws a new state, so only a reply to the latest request can
            // match.
            _scope = scope;
            SendAuth.Req req = new SendAuth.Req();
            req.Scope = scope;
            req.State = RefreshSTATE();


            _api?.SendReq(req);
        }
        protected string REQ_STATE;
        protected string _scope;
        /// <summary>
        /// 刷新state值。目的防止恶意请求攻击。
        /// </summary>
        /// <returns>state</returns>
        protected string RefreshSTATE()
        {
            var bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            REQ_STATE = "com.hc" + BitConverter.ToUInt32(bytes, 0);
            return REQ_STATE;
        }

        internal void OnAuthorizationResp(AuthorizationResp resp)
        {
            // Only these three codes are handled; a reply with any other code is passed on with
            // its Message unchanged.
            switch (resp.ErrCode)
            {
                case ErrCode.AuthDeny:
                    resp.Message = "用户拒绝授权";
                    break;
                case ErrCode.UserCancel:
                    resp.Message = "用户取消操作";
                    break;
                case ErrCode.Success:
                    // A success with no state sent since startup (REQ_STATE null) or a different
                    // state is downgraded to AuthDeny, and Code is cleared so subscribers never
                    // receive it.
                    if (REQ_STATE == null || resp.State != REQ_STATE)
                    {
                        resp.Message = "唯一性标志不匹配";
                        resp.ErrCode = ErrCode.AuthDeny;
                        resp.Code = null;
                    }

                    break;
            }

            // Subscribers are always notified, including for a downgraded reply.
            NotifyAuthorizationResponsed(resp);
        }

        public void SubscribeMessage(SubscribeMessageReq subscribeMessageReq)
        {
            var req = new Com.Tencent.MM.Opensdk.Modelbiz.SubscribeMessage.Req()
            {
                Scene = (int)subscribeMessageReq.Scene,
                TemplateID = subscribeMessageReq.TemplateId,
                Reserved = RefreshSTATE()
            };
            _api?.SendReq(req);
        }

        public void RequestPay(PayReq req)
        {
            Com.Tencent.MM.Opensdk.Modelpay.PayReq request = new Com.Tencent.MM.Opensdk.Modelpay.PayReq()
            {
                AppId = _appId,
                PartnerId = req.Partnerid,
                PrepayId = req.Prepayid,
                PackageValue = req.Package,
                NonceStr = req.NonceStr,
                TimeStamp = req.TimeStamp,
                Sign = req.Sign,
            };

            _api.SendReq(request);
        }

        /// <summary>
        /// 分享小程序
        /// </summary>
        /// <param name="webpageUrl">兼容低版本的网页链接</param>
        /// <param name="miniprogramType">小程序版本类型</param>
        /// <param name="userName">小程序的原始ID</param>
        /// <param name="path">小程序的页面路径</param>
        /// <param name="title">标题</param>
        /// <param name="description">描述</param>
        /// <param name="thumbData">缩略图数据</param>
        public void ShareMiniProgram(string webpageUrl, MiniprogramType miniprogramType, string userName, string path, string title, string description,
            IList<byte> thumbData)
        {
            WXMiniProgramObject miniProgram = new WXMiniProgramObject()
            {
                WebpageUrl = webpageUrl, // 兼容低版本的网页链接
                MiniprogramType = (int)miniprogramType, // 正式版:0，测试版:1，体验版:2
                UserName = userName, // 小程序原始id
                Path = path, //小程序页面路径
            };
            var msg = new WXMediaMessage(miniProgram)
            {
                Title = title, // 小程序消息title
                Description = description // 小程序消息desc
            };

            // The thumbnail is set only when there is data, so a null or empty list leaves
            // ThumbData unset.
            if (thumbData != null && thumbData.Count > 0)
            {
                msg.ThumbData = thumbData;
            }


            SendMessageToWX.Req req = new SendMessageToWX.Req();
            // For example, with 1,234,567,890 ticks the transaction is "miniProgram123456".
            req.Transaction = BuildTransaction("miniProgram"); //transaction字段用于唯一标识一个请求
            req.Message = msg;
            req.Scene = SendMessageToWX.Req.WXSceneSession; // 目前支持会话

            _api.SendReq(req);
        }

        private string BuildTransaction(string type)
        {
            // A tick is 100 ns, so TotalMilliseconds is Ticks / 10,000 and the long cast drops the
            // fraction; a null type leaves only the digits.
            return $"{(type == null ? "" : type)}{(long)new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds}";
        }
    }
}
