using SleepInterventionSystem.Enums;

namespace SleepInterventionSystem.Helpers
{
    /// <summary>
    /// 睡眠设置应用程序
    /// </summary>
    public interface ISleepSettings
    {      
        /// <summary>
        /// 睡眠类型
        /// </summary>
        SleepType SleepType { get; set; }
      
    }
}
