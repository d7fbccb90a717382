// WeChat.Core (own library, written from its callers): the JSON of WeChat's subscribe-message web API (WebAPIHelper.SubscribeHelpMessage).
namespace WeChat.Core.Data
{
    public class SubscribeMessageRequest
    {
        public string touser { get; set; }
        public string template_id { get; set; }
        public string url { get; set; }
        public string scene { get; set; }
        public string title { get; set; }
        public SubscribeMessageData data { get; set; }
    }

    public class SubscribeMessageData
    {
        public SubscribeMessageContent content { get; set; }
    }

    public class SubscribeMessageContent
    {
        public string value { get; set; }
        public string color { get; set; }
    }

    public class SubscribeMessageResponse
    {
        public ErrCode errcode { get; set; }
        public string errmsg { get; set; }
    }
}
