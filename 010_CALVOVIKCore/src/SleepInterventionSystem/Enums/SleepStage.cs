namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 睡眠状态
    /// </summary>
    public enum SleepStage
    {
        /// <summary>
        /// N3
        /// </summary>
        N3,
        /// <summary>
        /// N2
        /// </summary>
        N2,
        /// <summary>
        /// N1
        /// </summary>
        N1,
        /// <summary>
        /// REM
        /// </summary>
        REM,
        /// <summary>
        /// 醒/浅睡
        /// </summary>
        Wake,
        /// <summary>
        /// 离床
        /// </summary>
        Leave,
        /// <summary>
        /// 断开连接
        /// </summary>
        Disconnected=-1,
        /// <summary>
        /// 无效
        /// </summary>
        Invalid=255
    }
}
