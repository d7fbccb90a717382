/*
 * A user-info response whose user object carries only its validity date, as text.
 */
namespace SleepInterventionSystem.Models
{
    public class GetUserInfoResp
    {
        public EUser eUser { get; set; }
    }

    public class EUser
    {
        public string valid_date { get; set; }
    }
}
