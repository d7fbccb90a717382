// WeChat.Core (own library, written from its callers): requests the app hands to the helper.
using WeChat.Core.Enums;

namespace WeChat.Core.Req
{
    public class PayReq
    {
        public string Partnerid { get; set; }
        public string Prepayid { get; set; }
        public string Package { get; set; }
        public string NonceStr { get; set; }
        public string TimeStamp { get; set; }
        public string Sign { get; set; }
    }

    public class SubscribeMessageReq
    {
        public SubscribeMessageScene Scene { get; set; }
        public string TemplateId { get; set; }
    }
}
