/*
 * Always returns the same fixed four-byte frame, which EncodeData sends without extra wrapping.
 */
using SelreLix.Core.Codec;
namespace BRARENEX.Device.Band.Data
{
    public class EncodeKeepAliveData : IEncodeData
    {
        public byte[] ToBytes() => new byte[] { 0xaa, 0x2a, 0x01, 0x01 };
    
    }
}
