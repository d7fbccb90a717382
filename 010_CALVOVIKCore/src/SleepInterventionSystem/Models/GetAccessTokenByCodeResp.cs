/*
 * Response to exchanging an authorization code: account identifiers, access and refresh tokens,
 * the expires_in number and a nested UserInfo.
 */
namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 通过授权码获取 access_token 响应。
    /// </summary>
    public class GetAccessTokenByCodeResp
    {
        public string unionid { get; set; }
        public string openid { get; set; }
        public string uuid { get; set; }
        public int expires_in { get; set; }
        public UserInfo userinfo { get; set; }
        public string refresh_token { get; set; }
        public string access_token { get; set; }
    }
}
