// Stand-in for the WeChat OpenSDK binding (Com.Tencent.MM.Opensdk.*): the request and response types the app sends and receives.
using System.Collections.Generic;
using Com.Tencent.MM.Opensdk.Modelbase;

namespace Com.Tencent.MM.Opensdk.Modelbase
{
    public abstract class BaseReq : Java.Lang.Object
    {
        public string Transaction { get; set; }
        public string OpenId { get; set; }
        public abstract int Type { get; }
    }

    public abstract class BaseResp : Java.Lang.Object
    {
        public int MyErrCode { get; set; }
        public string ErrStr { get; set; }
        public string Transaction { get; set; }
        public string OpenId { get; set; }
        public abstract int Type { get; }
    }
}

namespace Com.Tencent.MM.Opensdk.Modelmsg
{
    public sealed class SendAuth : Java.Lang.Object
    {
        private SendAuth()
        {
        }

        public class Req : BaseReq
        {
            public string Scope { get; set; }
            public string State { get; set; }
            public override int Type => 1;
        }

        public class Resp : BaseResp
        {
            public string Code { get; set; }
            public string State { get; set; }
            public string Lang { get; set; }
            public string Country { get; set; }
            public override int Type => 1;
        }
    }

    public class SendMessageToWX : Java.Lang.Object
    {
        public class Req : BaseReq
        {
            public const int WXSceneSession = 0;
            public WXMediaMessage Message { get; set; }
            public int Scene { get; set; }
            public override int Type => 2;
        }

        public class Resp : BaseResp
        {
            public override int Type => 2;
        }
    }

    public class WXMediaMessage : Java.Lang.Object
    {
        public WXMediaMessage(IMediaObject @object)
        {
            MediaObject = @object;
        }

        public IMediaObject MediaObject { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public IList<byte> ThumbData { get; set; }

        public interface IMediaObject
        {
        }
    }

    public class WXMiniProgramObject : Java.Lang.Object, WXMediaMessage.IMediaObject
    {
        public string WebpageUrl { get; set; }
        public int MiniprogramType { get; set; }
        public string UserName { get; set; }
        public string Path { get; set; }
    }
}

namespace Com.Tencent.MM.Opensdk.Modelbiz
{
    public class WXLaunchMiniProgram : Java.Lang.Object
    {
        public class Req : BaseReq
        {
            public string UserName { get; set; }
            public string Path { get; set; }
            public int MiniprogramType { get; set; }
            public override int Type => 19;
        }

        public class Resp : BaseResp
        {
            public string ExtMsg { get; set; }
            public override int Type => 19;
        }
    }

    public class SubscribeMessage : Java.Lang.Object
    {
        public class Req : BaseReq
        {
            public int Scene { get; set; }
            public string TemplateID { get; set; }
            public string Reserved { get; set; }
            public override int Type => 18;
        }

        public class Resp : BaseResp
        {
            public string TemplateID { get; set; }
            public int Scene { get; set; }
            public string Action { get; set; }
            public string Reserved { get; set; }
            public override int Type => 18;
        }
    }
}

namespace Com.Tencent.MM.Opensdk.Modelpay
{
    public class PayReq : BaseReq
    {
        public string AppId { get; set; }
        public string PartnerId { get; set; }
        public string PrepayId { get; set; }
        public string PackageValue { get; set; }
        public string NonceStr { get; set; }
        public string TimeStamp { get; set; }
        public string Sign { get; set; }
        public override int Type => 5;
    }

    public class PayResp : BaseResp
    {
        public override int Type => 5;
    }
}
