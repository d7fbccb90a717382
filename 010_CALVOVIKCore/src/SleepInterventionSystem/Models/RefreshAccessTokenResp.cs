/*
 * A token refresh response with the access and refresh tokens, an integer expires_in, an openid
 * and the refresh timeout as text.
 */
namespace SleepInterventionSystem.Models
{
    public class RefreshAccessTokenResp
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }
        public string openid { get; set; }
        public string refresh_token_timeout { get; set; }
    }
}
