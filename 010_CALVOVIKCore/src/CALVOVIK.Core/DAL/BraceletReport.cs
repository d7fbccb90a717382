/*
 * Maps one stored bracelet report row for sqlite-net. Each row holds the bracelet and user
 * identifiers, the time span the report covers, a flag for whether it has been sent to the server,
 * a set of integer scores, the average heart rate and the blood oxygen value. Id is the only key,
 * and SQLite assigns it.
 */
using System;
using SQLite;

namespace CALVOVIK.Core.DAL
{
    /// <summary>
    /// 手环上报数据
    /// </summary>
    public class BraceletReport
    {
        /// <summary>
        /// AutoIncrement lets SQLite pick the key on insert, so a new object keeps 0 until it has
        /// been inserted and should not be relied on before then.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// 手环ID
        /// </summary>
        public string bracelet_id { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        public string user_uuid { get; set; }

        /// <summary>
        /// 上报数据的开始时间
        /// </summary>
        public DateTime start_time { get; set; }

        /// <summary>
        /// 上报数据的结束时间
        /// </summary>
        public DateTime end_time { get; set; }

        /// <summary>
        /// 用来标记数据是否已经上传服务器
        /// </summary>
        public bool HasUpload { get; set; }

        public int urgent { get; set; }

        public int tension { get; set; }

        public int anxiety { get; set; }

        public int depression { get; set; }

        public int dismay { get; set; }

        public int sluggish { get; set; }

        public int hbqx { get; set; }

        public int ylqx { get; set; }

        public int jlqx { get; set; }

        public int yalqx { get; set; }

        public int qxshqx { get; set; }

        public int qfxt { get; set; }

        public int dmxt { get; set; }

        public int fnlxt { get; set; }

        // 心率均值
        public int hr_avg { get; set; }

        // 血氧均值
        public double oxy { get; set; }
    }
}
