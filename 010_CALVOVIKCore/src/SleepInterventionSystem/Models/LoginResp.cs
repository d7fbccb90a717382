namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 登录响应
    /// </summary>
    public class LoginResp
    {
        /// <summary>
        /// 用户对象
        /// </summary>
        public UserInfo user { get; set; }
    }
}
