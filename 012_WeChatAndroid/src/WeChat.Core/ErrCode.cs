// WeChat.Core (own library, written from its callers): the WeChat SDK's errCode values under the names the app uses.
namespace WeChat.Core
{
    // In namespace WeChat.Core: its users import WeChat.Core and WeChat.Core.Resp only.
    public enum ErrCode
    {
        Success = 0,
        ERR_OK = 0,
        SUCCESS = 0,
        ERR_COMM = -1,
        UserCancel = -2,
        ERR_USER_CANCEL = -2,
        ERR_SENT_FAILED = -3,
        AuthDeny = -4,
        ERR_AUTH_DENIED = -4,
        ERR_UNSUPPORT = -5,
        ERR_BAN = -6,
    }
}
