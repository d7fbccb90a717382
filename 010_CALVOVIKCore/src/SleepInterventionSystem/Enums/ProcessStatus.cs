namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 进程状态
    /// </summary>
    public enum ProcessStatus
    {
        /// <summary>
        /// 开始中
        /// </summary>
        IsStarting,
        /// <summary>
        /// 已开始
        /// </summary>
        IsStarted,
        /// <summary>
        /// 停止中
        /// </summary>
        IsStoping,
        /// <summary>
        /// 已停止
        /// </summary>
        IsStoped
    }
}
