namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 睡眠头环佩戴类型
    /// </summary>
    public enum SleepBandType
    {
        /// <summary>
        /// 头部
        /// </summary>
        Head,
        /// <summary>
        /// 手腕
        /// </summary>
        Wrist
    }
}
