namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 睡眠周期圆环：应用在后台时不刷新
    /// </summary>
    public class SleepPeriodCircle
    {
        public static bool CanUpdate { get; set; } = true;
    }
}
