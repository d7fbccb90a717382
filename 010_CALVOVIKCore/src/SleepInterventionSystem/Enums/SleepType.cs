namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 睡眠类型
    /// </summary>
    public enum SleepType
    {
        /// <summary>
        /// 睡眠模式
        /// </summary>
        Sleep=1,
        /// <summary>
        /// 监测模式
        /// </summary>
        Monitor,
        /// <summary>
        /// 自动
        /// </summary>
        Auto,
        /// <summary>
        /// 刷新
        /// </summary>
        Refresh       
    }
}
