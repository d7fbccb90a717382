/*
 * Carries the 12-byte identifier taken from a device packet.
 */
using SelreLix.Core.Codec;

namespace BRARENEX.Device.Band.Data
{
    public class DecodeDeviceIDData : IDecodeData
    {
        public byte[] UID { get; set; }
    }
}
