namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 获取微信 AccessToken 响应。
    /// </summary>
    public class GetBaseAccessTokenResp
    {
        public string base_access_token { get; set; }
        /// <summary>
        /// Check success before reading base_access_token, which stays null if absent.
        /// </summary>
        public bool success { get; set; }
    }
}
