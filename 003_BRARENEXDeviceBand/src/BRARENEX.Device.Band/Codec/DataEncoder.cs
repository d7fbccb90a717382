/*
 * Encoding returns the message's own ToBytes output, or null for a null message.
 */
using SelreLix.Core.Codec;

namespace BRARENEX.Device.Band.Codec
{
    public class DataEncoder : DataEncoderBase
    {
        public override byte[] EncodeToByte(IEncodeData data)
        {
            return data?.ToBytes();
        }
    }
}
