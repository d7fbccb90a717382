/*
 * Carries the MAC address text from a device packet, with NULs removed.
 */
using SelreLix.Core.Codec;

namespace BRARENEX.Device.Band.Data
{
    public class DecodeMacAddressData : IDecodeData
    {
        public string MacAddress { get; set; }

    }
}
