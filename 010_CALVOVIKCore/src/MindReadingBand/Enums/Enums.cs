namespace MindReadingBand.Enums
{
    /// <summary>
    /// 症状值变化的情况
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// 上升
        /// </summary>
        Up = 0,
        /// <summary>
        /// 下降
        /// </summary>
        Down = 1,
        /// <summary>
        /// 持平
        /// </summary>
        Keep = 2,
        /// <summary>
        /// 无变化
        /// </summary>
        None = 3,
    }

    /// <summary>
    /// 紧张状态
    /// </summary>
    public enum NervousStatus
    {
        /// <summary>
        /// 放松
        /// </summary>
        Parasympathy = 0,
        /// <summary>
        /// 正常
        /// </summary>
        Balance = 1,
        /// <summary>
        /// 紧张
        /// </summary>
        Sympathy = 2,
    }
}
