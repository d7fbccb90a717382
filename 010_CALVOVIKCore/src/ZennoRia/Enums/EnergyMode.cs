namespace ZennoRia.Enums
{
    /// <summary>
    /// 专注模式
    /// </summary>
    public enum EnergyMode
    {
        /// <summary>
        /// 学习
        /// </summary>
        Study = 1,
        /// <summary>
        /// 驾驶
        /// </summary>
        Drive = 2,
        /// <summary>
        /// 办公
        /// </summary>
        Work = 3,
        /// <summary>
        /// 睡眠
        /// </summary>
        Sleep = 4
    }
}
