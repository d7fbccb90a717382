namespace ZennoRia.Helpers
{
    /// <summary>
    /// 音频类型
    /// </summary>
    internal enum AudioType
    {
        /// <summary>
        /// 音频
        /// </summary>
        Audio = 0,
        /// <summary>
        /// 语音
        /// </summary>
        Speech = 1
    }
}
