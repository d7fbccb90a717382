using System;
using System.Linq;
using BRARENEX.Device.Band;

namespace BRARENEX.Standard.MattressUpdatePlugin
{
    /// <summary>
    /// 固件升级包：AA 0A，固件长度（4 字节，大端），固件，前面所有字节的异或校验
    /// </summary>
    public static class Encoder
    {
        public static byte[] GetUpdateDataPack(byte[] firmware)
        {
            if (firmware == null || firmware.Length == 0)
                return null;
            var pack = new byte[6 + firmware.Length + 1];
            pack[0] = 0xaa;
            pack[1] = (byte)DataType.Update;
            for (int i = 0; i < 4; i++)
                pack[2 + i] = (byte)(firmware.Length >> (24 - 8 * i));
            Array.Copy(firmware, 0, pack, 6, firmware.Length);
            pack[pack.Length - 1] = pack.Take(pack.Length - 1).Aggregate((byte)0, (sum, b) => (byte)(sum ^ b));
            return pack;
        }
    }
}
