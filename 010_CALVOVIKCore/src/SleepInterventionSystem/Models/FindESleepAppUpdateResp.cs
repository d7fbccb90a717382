/*
 * Response shapes for the app update check: a success flag plus one UpdateResp record. UpdateResp
 * is also used by CheckDeviceResp. Its date is a long, is_force is an int rather than a bool, and
 * url is a plain string.
 */
namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 检测 App 更新响应。
    /// </summary>
    public class FindESleepAppUpdateResp
    {
        public bool success { get; set; }
        public UpdateResp update { get; set; }
    }

    public class UpdateResp
    {
        public int id { get; set; }
        public string device_code { get; set; }
        public string tenant_type { get; set; }
        public int update_type { get; set; }
        public string memo { get; set; }
        public long date { get; set; }
        public bool enabled { get; set; }
        public string version { get; set; }
        public string url { get; set; }
        public int is_force { get; set; }
    }
}
