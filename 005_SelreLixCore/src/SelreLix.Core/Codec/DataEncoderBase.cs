using System;

namespace SelreLix.Core.Codec
{
    public abstract class DataEncoderBase : IDataEncoder
    {
        public abstract Byte[] EncodeToByte(IEncodeData data);

        public String EncodeToString(IEncodeData data)
        {
            var bytes = EncodeToByte(data);
            return bytes == null ? null : BitConverter.ToString(bytes).Replace("-", " ");
        }
    }
}
