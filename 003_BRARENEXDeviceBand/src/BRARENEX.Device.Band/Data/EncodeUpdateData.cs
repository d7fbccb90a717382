/*
 * Passes caller-supplied update bytes through as they are, so null stays null.
 */
using SelreLix.Core.Codec;
namespace BRARENEX.Device.Band.Data
{
    public class EncodeUpdateData : IEncodeData
    {
        public byte[] UpdateData { get; set; }
        public byte[] ToBytes() => UpdateData;

    }
}
