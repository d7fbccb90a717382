/*
 * A response carrying the user's channel code string.
 */
namespace SleepInterventionSystem.Models
{
    public class UserQRCodeResp
    {
        /// <summary>
        /// 用户所属渠道码
        /// </summary>
        public string user_qrcode { get; set; }
    }
}
