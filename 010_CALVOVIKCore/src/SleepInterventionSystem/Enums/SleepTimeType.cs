namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 睡眠时间类型
    /// </summary>
    public enum SleepTimeType
    {
        /// <summary>
        /// 闹钟
        /// </summary>
        Alarm = 0,
        /// <summary>
        /// 倒计时
        /// </summary>
        Countdown
    }
}
