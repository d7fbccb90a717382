namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// Explicit values keep each content kind's number fixed if members are reordered.
    /// </summary>
    public enum TabItemContentType
    {
        /// <summary>
        /// 图片
        /// </summary>
        Image = 0,
        /// <summary>
        /// 文本
        /// </summary>
        Text = 1
    }
}
