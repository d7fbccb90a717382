namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 登录类型
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// 密码登录
        /// </summary>
        Password,
        /// <summary>
        /// 验证码登录
        /// </summary>
        VCode,
        /// <summary>
        /// 微信登录
        /// </summary>
        WeChat
    }
}
