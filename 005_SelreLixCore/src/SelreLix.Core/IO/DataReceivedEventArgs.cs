using System;
using SelreLix.Core.Codec;

namespace SelreLix.Core.IO
{
    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(IDecodeData data) { Data = data; }

        public IDecodeData Data { get; }
    }

    public class DataProducerStateChangedEventArgs : EventArgs
    {
    }

    public class IoExceptionEventArgs : EventArgs
    {
    }

    public class SessionUpdateEventArgs : EventArgs
    {
    }
}
