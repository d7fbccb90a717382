// WeChat.Core (own library, written from its callers): WeChat's answers as the helper reports them.
using WeChat.Core.Enums;

namespace WeChat.Core.Resp
{
    public class BaseResp
    {
        public ErrCode ErrCode { get; set; }
        public string ErrStr { get; set; }
        public string OpenId { get; set; }
        public string Transaction { get; set; }
    }

    public class AuthorizationResp : BaseResp
    {
        public string Code { get; set; }
        public string State { get; set; }
        public string Lang { get; set; }
        public string Country { get; set; }
        public string Message { get; set; }
    }

    public class LaunchMiniProgramResp : BaseResp
    {
        public string ExtMsg { get; set; }
        public int Type { get; set; }
    }

    public class SendMessageToWXResp : BaseResp
    {
    }

    public class SubscribeMessageResp : BaseResp
    {
        public string TemplateId { get; set; }
        public bool IsConfirm { get; set; }
        public SubscribeMessageScene Scene { get; set; }
        public string Reserved { get; set; }
    }

    public class PayResp : BaseResp
    {
    }
}
