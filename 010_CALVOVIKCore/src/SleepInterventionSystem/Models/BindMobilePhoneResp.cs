/*
 * Response body for binding a mobile number, carrying only exist_uuid.
 */
namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 绑定手机号码响应。
    /// </summary>
    public class BindMobilePhoneResp
    {
        public string exist_uuid { get; set; }
    }
}
