namespace SleepInterventionSystem.Enums
{
    /// <summary>
    /// 通信类型
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>
        /// 低功耗蓝牙
        /// </summary>
        BLE = 1,
        /// <summary>
        /// 蓝牙
        /// </summary>
        Bluetooth = 2,
        /// <summary>
        /// 串口
        /// </summary>
        SerialPort,
        /// <summary>
        /// 全部
        /// </summary>
        All,
    }
}
