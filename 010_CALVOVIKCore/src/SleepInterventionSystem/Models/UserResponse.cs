using SleepInterventionSystem.Enums;

namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 用户响应
    /// </summary>
    public class UserResponse
    {
        /// <summary>
        /// 性别
        /// </summary>
        public Gender user_gender { get; set; }
        /// <summary>
        /// 最后一次登录时间
        /// </summary>
        public string lastAccessTime { get; set; }
        /// <summary>
        /// 获取的结果
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 获取用户结果请求结果的描述信息
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// 用户信息
        /// </summary>
        public UserInfo user { get; set; }
    }
}
