namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 提交体动数据报告的响应
    /// </summary>
    public class SubmitMonitorDataResp
    {
        /// <summary>
        /// 睡眠监测总时间
        /// </summary>
        public int duration { get; set; }
    }
}
