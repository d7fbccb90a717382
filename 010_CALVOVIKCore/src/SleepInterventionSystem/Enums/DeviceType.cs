namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// 无设备
        /// </summary>
        None = 1,
        /// <summary>
        /// 睡眠头环
        /// </summary>
        SleepBand=2,
        /// <summary>
        /// 智能床垫
        /// </summary>
        Mattress=3,
        /// <summary>
        /// 脑云设备
        /// </summary>
        EEG=4,
        /// <summary>
        /// 无效
        /// </summary>
        Invalid=255
    }
}
