/*
 * Device check response holding a single UpdateResp, the same type the app update check uses.
 */
using SleepInterventionSystem.Models;

namespace SleepInterventionSystem.Net.Api
{
    public class CheckDeviceResp
    {
        public UpdateResp update { get; set; }
    }
}
