// WeChat.Core (own library, written from its callers): the argument of IWeChatHelper.GetMessageFromWX, which nothing raises or reads.
using System;

namespace WeChat.Core.Event
{
    public class GetMessageFromWXEventArgs : EventArgs
    {
    }
}
