/*
 * Builds an outgoing frame around another message's bytes. Update and KeepAlive messages go out as
 * their inner bytes unchanged, and every other type is wrapped in the header, length, type and
 * checksum layout that DataDecoder reads back.
 */
using System;
using SelreLix.Core.Codec;

namespace BRARENEX.Device.Band.Data
{
    public class EncodeData : IEncodeData
    {
        public DataType DataType { get; set; }
        public IEncodeData Data { get; set; }
        public byte[] ToBytes()
        {
            switch (DataType)
            {
                case DataType.Update:
                case DataType.KeepAlive:
                    return Data?.ToBytes();
                default:
                    // Layout: 0xaa, 0xbb, the total length big-endian in bytes 2-3, the type in
                    // byte 4, byte 5 left zero, the payload from byte 6 and the checksum last; a
                    // 3-byte payload gives a length of 10.
                    var data = Data == null ? null : Data.ToBytes();
                    byte[] target;
                    if (data == null)
                    {
                        target = new byte[7];
                    }
                    else
                    {
                        target = new byte[7 + data.Length];
                    }
                    target[0] = 0xaa;
                    target[1] = 0xbb;
                    target[2] = (byte)(target.Length >> 8);
                    target[3] = (byte)target.Length;
                    target[4] = (byte)DataType;
                    if (data != null)
                    {
                        Array.Copy(data, 0, target, 6, data.Length);
                    }
                    // The checksum is the XOR of all bytes before it, matching the check in
                    // DataDecoder.
                    byte sum = 0;
                    for (int i = 0; i < target.Length - 1; i++)
                    {
                        sum ^= target[i];
                    }
                    target[target.Length - 1] = sum;
                    return target;
            }


        }

    }
}
