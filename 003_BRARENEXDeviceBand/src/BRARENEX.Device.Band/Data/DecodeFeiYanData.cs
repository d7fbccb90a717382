/*
 * Holds one reading from a physiology packet whose command byte is 0x81. The decoder fills every
 * integer property from a single packet byte, so each lies in 0 to 255, and it stamps Time with
 * the local clock at decode time.
 */
using System;
using SelreLix.Core.Codec;

namespace BRARENEX.Device.Band.Data
{
    public class DecodeFeiYanData:IDecodeData
    {
        [System.ComponentModel.DisplayName("当前时间")]
        public DateTime Time { get; set; }
        /// <summary>
        /// Copied from byte 3 of the packet, with AvgID following from byte 4.
        /// </summary>
        [System.ComponentModel.DisplayName("传送ID号")]
        public int ID { get; set; }
        [System.ComponentModel.DisplayName("平均参数组号")]
        public int AvgID { get; set; }
        [System.ComponentModel.DisplayName("平均心率")]
        public int HeartRateAvg { get; set; }
        [System.ComponentModel.DisplayName("平均血氧")]
        public int BloodOxygenAvg { get; set; }
        [System.ComponentModel.DisplayName("实时心率")]
        public int HeartRate { get; set; }
        [System.ComponentModel.DisplayName("实时血氧")]
        public int BloodOxygen { get; set; }
        [System.ComponentModel.DisplayName("房早搏")]
        public int AtrialPrematureBeat { get; set; }
        [System.ComponentModel.DisplayName("室早搏")]
        public int VentricularPrematureBeat { get; set; }
        [System.ComponentModel.DisplayName("心动过速")]
        public int Tachycardia { get; set; }
        [System.ComponentModel.DisplayName("房颤")]
        public int AtrialFibrillation { get; set; }
        [System.ComponentModel.DisplayName("收缩压")]
        public int Systolic { get; set; }
        [System.ComponentModel.DisplayName("舒张压")]
        public int Diastolic { get; set; }
        [System.ComponentModel.DisplayName("心脏停搏")]
        public int CardiacArrest { get; set; }
        /// <summary>
        /// The only value built from two bytes: the big-endian pair at 19-20 divided by ten, so
        /// 0x01 0x6F reads as 36.7.
        /// </summary>
        [System.ComponentModel.DisplayName("温度")]
        public double Temperature { get; set; }
        [System.ComponentModel.DisplayName("电量")]
        public int Power { get; set; }
    }
}
