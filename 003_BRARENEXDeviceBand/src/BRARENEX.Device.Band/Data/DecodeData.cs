/*
 * Holds one decoded physiology reading for the 0x00 and 0x85 packet commands, with a display name
 * on each property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SelreLix.Core.Codec;

namespace BRARENEX.Device.Band.Data
{
    public class DecodeData : IDecodeData
    {
        [DisplayName("当前时间")]
        public DateTime Time { get; set; }
        /// <summary>
        /// The decoder fills this with five movement values in packet order.
        /// </summary>
        [DisplayName("体动数据集合")]
        public List<int> BodyMovementCollection { get; set; }
        [DisplayName("温度")]
        public float Temperature { get; set; }
        [DisplayName("震动等级")]
        public byte BodyMovementLevel { get; set; }
        [DisplayName("心率")]
        public double HeartRate { get; set; }
        [DisplayName("心跳间期")]
        public int HeartBeatInterphase { get; set; }
        [DisplayName("血氧")]
        public byte BloodOxygen { get; set; }
        [DisplayName("电量")]
        public byte Power { get; set; }

        public DecodeData()
        {
            // Created here so the decoder can add to it right away without a null check.
            BodyMovementCollection = new List<int>();
        }



    }
}
