/*
 * Request body for uploading an app error text, tagged with the user's uuid.
 */
namespace SleepInterventionSystem.Models
{
    public class InsertAppLogReq
    {
        public string user_uuid { get; set; }
        public string error { get; set; }
    }
}
