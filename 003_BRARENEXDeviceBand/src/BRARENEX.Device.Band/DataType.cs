using System;

namespace BRARENEX.Device.Band
{
    /// <summary>
    /// The value is written as the byte at offset 4 of a 0xbb frame and read back from there by the
    /// decoder, so it must fit in one byte.
    /// </summary>
    public enum DataType : int
    {
        /// <summary>
        /// 版本信息
        /// </summary>
        Version = 0x10,
        /// <summary>
        /// 设备号
        /// </summary>
        DeviceID = 0x19,
        /// <summary>
        /// 更新
        /// </summary>
        Update = 0x0a,
        /// <summary>
        /// MAC地址
        /// </summary>
        MacAddress = 0x20,
        /// <summary>
        /// 保持连接
        /// </summary>
        KeepAlive = 0xff
    }
}
