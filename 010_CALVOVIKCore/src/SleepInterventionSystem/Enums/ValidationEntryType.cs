namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 is no member.
    /// </summary>
    public enum ValidationEntryType
    {
        /// <summary>
        /// 发送到手机
        /// </summary>
        MobilePhone = 1,
        /// <summary>
        /// 发送到邮箱
        /// </summary>
        Email
    }
}
