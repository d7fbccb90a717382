namespace MindReadingBand.Models
{
    /// <summary>
    /// 上传手环上报数据返回值
    /// </summary>
    public class SubmitReportDataResp
    {
        /// <summary>
        /// 手环上报数据主键
        /// </summary>
        public long report_id { get; set; }
    }
}
