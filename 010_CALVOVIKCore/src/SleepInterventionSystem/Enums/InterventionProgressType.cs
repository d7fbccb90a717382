namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 睡眠干预进度
    /// </summary>
    public enum InterventionProgressType
    {
        /// <summary>
        /// 正在开始
        /// </summary>
        IsStarting,
        /// <summary>
        /// 已开始
        /// </summary>
        IsStarted,
        /// <summary>
        /// 停止
        /// </summary>
        Stop
    }
}
