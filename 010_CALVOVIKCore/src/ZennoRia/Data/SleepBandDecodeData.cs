using System;
using System.Collections.Generic;
using SelreLix.MindBody.HRV.Codec;
using ZennoRia.Enums;

namespace ZennoRia.Data
{
    /// <summary>
    /// 睡眠手环解码数据
    /// </summary>
    public class SleepBandDecodeData : HRVDecodeData
    {
        /// <summary>
        /// 体动的参数数量（个数）
        /// 20200723
        /// </summary>
        public const int BMCount = 5;

        /// <summary>
        /// 当前图表的时间
        /// </summary>
        /// <value>The time.</value>
        public TimeSpan Time { get; set; }

        /// <summary>
        /// 体动具体的数据
        /// </summary>
        /// <value>The body movement collection.</value>
        public List<double> BodyMovementCollection { get; set;}

        /// <summary>
        /// Raw integer body-movement values, held beside the double-valued BodyMovementCollection.
        /// Neither list's length is tied to BMCount here, and both stay null until assigned.
        /// </summary>
        public List<int> BodyMovementRawDataCollection { get; set; }

        /// <summary>
        /// 手环电量 20201027
        /// </summary>
        /// <value>The power.</value>
        public byte Power { get; set; }

        /// <summary>
        /// 体动强度等级 range of 0 to 7
        /// </summary>
        /// <value>The body movement level.</value>
        public byte BodyMovementLevel { get; set; }
    }
}
