/*
 * Turns raw bytes received from the band into typed result objects. Decode checks the 0xaa header,
 * then uses the second byte to choose between a fixed 23-byte physiology packet and a
 * variable-length device packet. It verifies an XOR checksum over the whole packet and maps fixed
 * byte offsets to DecodeData, DecodeFeiYanData or one of the device-info classes. Every rejected
 * or unknown packet yields null, and the device-packet layout is the one EncodeData writes.
 */
using BRARENEX.Device.Band.Data;
using SelreLix.Core.Buffer;
using SelreLix.Core.Codec;
using System;
using System.Linq;
using System.Text;

namespace BRARENEX.Device.Band.Codec
{
    public class DataDecoder : DataDecoderBase
    {
        /// <summary>
        /// 静修数据命令
        /// </summary>
        const byte Default = 0x00;
        /// <summary>
        /// 非眼学习检测数据命令
        /// </summary>
        const byte FeiYan = 0x81;
        /// <summary>
        /// 轻绪数据命令
        /// </summary>
        const byte QingXu = 0x85;

        /// <summary>
        /// 有效生理数据包长度
        /// </summary>
        const int PhysiologyDataLength = 0x17;
        /// <summary>
        /// 生理数据
        /// </summary>
        const byte PhysiologyData = 0x55;
        /// <summary>
        /// 设备数据
        /// </summary>
        const byte DeviceData = 0xbb;
        public DataDecoder()
        {
            BYTE_HEADER = new byte[] { 0xaa };
            // Seven bytes is the smallest device packet: header, type, two length bytes, data
            // type, one more byte and the trailing checksum, with no payload.
            MinDecodableLength = 7;
        }
        protected override IDecodeData Decode(DataBuffer buffer)
        {
            if (CheckHeader(buffer, BYTE_HEADER))
            {

                // The byte at index 1 picks the packet kind: 0x55 for physiology and 0xbb for
                // device data; any other value is rejected.
                int type = buffer.Get(1);
                int dataLength;
                switch (type)
                {
                    case PhysiologyData:
                    case DeviceData:
                        // Physiology packets always span 0x17 (23) bytes, while device packets
                        // carry their own total length, header and checksum included, in bytes 2
                        // and 3.
                        if (type == PhysiologyData)
                            dataLength = PhysiologyDataLength;
                        else
                            dataLength = buffer.GetInt16(2);
                        if (dataLength < MinDecodableLength)
                            return null;
                        if (buffer.Remaining < dataLength)
                            return null;
                        byte[] data = new byte[dataLength];
                        buffer.Get(data, 0, data.Length);
                        byte sum = 0x00;
                        // The XOR of every byte before the last must equal the last byte; for the
                        // frame aa bb 00 07 10 00 the running value goes 0x11, 0x16, 0x06, so the
                        // checksum byte must be 0x06.
                        for (int i = 0; i < data.Length - 1; i++)
                        {
                            sum ^= data[i];
                        }
                        if (sum != data.Last()) return null;
                        switch (type)
                        {
                            case PhysiologyData:
                                // Byte 2 of a physiology packet is the command: 0x00 and 0x85
                                // share one layout, 0x81 has its own, and any other value yields
                                // null.
                                switch (data[2])
                                {
                                    case Default:
                                    case QingXu:
                                        // Temperature is the big-endian pair at bytes 10-11
                                        // divided by ten, so 0x01 0x6F gives 367 and reads as
                                        // 36.7.
                                        DecodeData pdata = new DecodeData()
                                        {
                                            Time = DateTime.Now,
                                            Temperature = (data[10] << 8 | data[11]) / 10.0f,
                                            BodyMovementLevel = data[13],
                                            HeartBeatInterphase = data[14] << 8 | data[15],
                                            BloodOxygen = data[16],
                                            Power = data[21]
                                        };
                                        // Heart rate is 60000 divided by the beat interval, so an
                                        // interval of 800 gives 75; a zero interval gives 0
                                        // instead of a division by zero.
                                        pdata.HeartRate = pdata.HeartBeatInterphase == 0 ? 0 : 60 * 1000 / (double)pdata.HeartBeatInterphase;
                                        // The movement list always ends up with five values: byte
                                        // 3 alone, then the big-endian pairs at 4-5, 6-7, 8-9 and
                                        // 18-19.
                                        pdata.BodyMovementCollection.Add(data[3]);
                                        for (int i = 0; i < 3; i++)
                                        {
                                            pdata.BodyMovementCollection.Add(data[4 + 2 * i] << 8 | data[4 + 2 * i + 1]);
                                        }
                                        pdata.BodyMovementCollection.Add(data[18] << 8 | data[19]);
                                        return pdata;
                                    case FeiYan:
                                        // Each field comes from a single byte except temperature,
                                        // the big-endian pair at 19-20 divided by ten; bytes 6, 8
                                        // and 11 are not read.
                                        return new DecodeFeiYanData()
                                        {
                                            Time = DateTime.Now,
                                            ID = data[3],
                                            AvgID = data[4],
                                            HeartRateAvg = data[5],
                                            BloodOxygenAvg = data[7],
                                            HeartRate = data[9],
                                            BloodOxygen = data[10],
                                            AtrialPrematureBeat = data[12],
                                            VentricularPrematureBeat = data[13],
                                            Tachycardia = data[14],
                                            AtrialFibrillation = data[15],
                                            Systolic = data[16],
                                            Diastolic = data[17],
                                            CardiacArrest = data[18],
                                            Temperature = ((data[19] << 8) + data[20]) / 10.0,
                                            Power = data[21]
                                        };

                                }
                                return null;
                            case DeviceData:
                                // Byte 4 names the device data type, and the payload lies between
                                // byte 6 and the checksum, so its length is the packet length
                                // minus 7.
                                DataType dataType = (DataType)data[4];
                                var sliceData = new byte[dataLength - this.MinDecodableLength];
                                Array.Copy(data, 6, sliceData, 0, sliceData.Length);
                                switch (dataType)
                                {
                                    case DataType.Update:
                                        // An update reply must carry exactly one byte, and 0x00
                                        // means success.
                                        if (sliceData.Length != 0x01) return null;
                                        return new DecodeUpdateData()
                                        {
                                            IsSucceed = sliceData[0] == 0x00
                                        };
                                    case DataType.DeviceID:
                                        // A device ID must be exactly 12 bytes; the payload array
                                        // itself becomes the UID.
                                        if (sliceData.Length != 0x0c) return null;
                                        return new DecodeDeviceIDData() { UID = sliceData };
                                    case DataType.MacAddress:
                                        // MAC and version payloads are read as UTF-8 text with NUL
                                        // characters removed, so zero padding disappears.
                                        return new DecodeMacAddressData() { MacAddress = Encoding.UTF8.GetString(sliceData).Replace("\0", "") };
                                    case DataType.Version:
                                        return new DecodeVersionData() { Version = Encoding.UTF8.GetString(sliceData).Replace("\0", "") };
                                }
                                // KeepAlive and any other data type produce no result.
                                return null;
                        }
                        return null;
                    default:
                        return null;
                }

            }
            return null;
        }
    }
}
