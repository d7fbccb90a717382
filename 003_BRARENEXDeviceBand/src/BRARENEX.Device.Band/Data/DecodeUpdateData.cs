/*
 * True when the band's one-byte update reply was 0x00.
 */
using SelreLix.Core.Codec;

namespace BRARENEX.Device.Band.Data
{
    public class DecodeUpdateData : IDecodeData
    {
        public bool IsSucceed { get; set; }

    }
}
