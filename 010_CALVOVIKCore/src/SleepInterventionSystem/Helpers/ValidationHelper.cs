using System.Text.RegularExpressions;

namespace SleepInterventionSystem.Helpers
{
    public static class ValidationHelper
    {
        /// <summary>
        /// 中国大陆手机号：1 开头的 11 位数字
        /// </summary>
        public static bool CheckMobilePhone(string mobilePhone)
        {
            return !string.IsNullOrEmpty(mobilePhone) && Regex.IsMatch(mobilePhone, @"^1[3-9]\d{9}$");
        }
    }
}
