// WeChat.Core (the app's own WeChat library, absent from the repository), written from its callers: the helper's public surface.
using System;
using System.Collections.Generic;
using WeChat.Core.Enums;
using WeChat.Core.Event;
using WeChat.Core.Req;
using WeChat.Core.Resp;

namespace WeChat.Core
{
    public interface IWeChatHelper
    {
        event EventHandler<WeChatResponseEventArgs<AuthorizationResp>> AuthorizationResponsed;
        event EventHandler<WeChatResponseEventArgs<LaunchMiniProgramResp>> MiniProgramLaunched;
        event EventHandler<GetMessageFromWXEventArgs> GetMessageFromWX;
        event EventHandler<WeChatResponseEventArgs<SubscribeMessageResp>> MessageSubscribed;
        event EventHandler<WeChatResponseEventArgs<PayResp>> Paid;
        event EventHandler<WeChatResponseEventArgs<SendMessageToWXResp>> MessageSentToWX;

        bool IsWXAppInstalled { get; }

        bool SupportTimeline { get; }

        bool Initialize(string appId, string para = "");

        void RequestUserInfo();

        void LaunchMiniProgram(string miniProgramId, string path, MiniprogramType miniprogramType);

        void SubscribeMessage(SubscribeMessageReq subscribeMessageReq);

        void RequestPay(PayReq req);

        void ShareMiniProgram(string webpageUrl, MiniprogramType miniprogramType, string userName, string path, string title, string description, IList<byte> thumbData);
    }

    public class WeChatResponseEventArgs<T> : EventArgs
    {
        public WeChatResponseEventArgs(T resp)
        {
            Resp = resp;
        }

        public T Resp { get; }
    }
}
