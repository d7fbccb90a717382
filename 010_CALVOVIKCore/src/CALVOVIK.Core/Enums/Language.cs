namespace CALVOVIK.Core.Enums
{
    /// <summary>
    /// 语言
    /// </summary>
    internal enum Language
    {
        /// <summary>
        /// 简体中文
        /// </summary>
        CHS,
        /// <summary>
        /// 英文
        /// </summary>
        ENG
    }
}
