namespace SleepInterventionSystem.Services
{
    /// <summary>
    /// 获取Imei
    /// </summary>
    public interface IImeiService
    {
        /// <summary>
        /// 获取Imei
        /// </summary>
        string GetImei();
    }
}
