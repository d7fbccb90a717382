namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 当前的音频方案
    /// </summary>
    public enum AudioPlanMode
    {
        /// <summary>
        /// 无方案
        /// </summary>
        Invalid = -1,
        /// <summary>
        /// 因势利导
        /// </summary>
        YJSM = 1,
        /// <summary>
        /// 漂流航行
        /// </summary>
        PLHF,
        /// <summary>
        /// 自然天乐
        /// </summary>
        ZMTL,
        /// <summary>
        /// 午时小憩
        /// </summary>
        WSXQ,
        /// <summary>
        /// 幸福甜蜜
        /// </summary>
        XHTZ,
        /// <summary>
        /// 甜蜜小乖
        /// </summary>
        TSXN,
        /// <summary>
        /// 宝宝甜甜
        /// </summary>
        ZTTZ,
        /// <summary>
        /// 侨联自贸
        /// </summary>
        QLZM
    }
}
