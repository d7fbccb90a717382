namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 代表获取睡眠音频的响应
    /// </summary>
    internal class GetSleepAudioResp
    {
        /// <summary>
        /// 睡眠音频文件列表
        /// </summary>
        public string list { get; set; }
    }
}
