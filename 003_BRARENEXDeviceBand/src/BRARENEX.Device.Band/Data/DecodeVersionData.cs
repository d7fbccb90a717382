/*
 * Carries the version text from a device packet, with NULs removed.
 */
using System;
using SelreLix.Core.Codec;

namespace BRARENEX.Device.Band.Data
{
    public class DecodeVersionData : IDecodeData
    {

        public string Version { get; set; }
    }
}
