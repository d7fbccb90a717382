namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 提交睡眠卷数据的响应
    /// </summary>
    public class SubmitMattressDataResp
    {
        /// <summary>
        /// 报告的唯一标识
        /// </summary>
        public long report_id { get; set; }
    }
}
