/*
 * Bindable record of one device: its DeviceType, its name and a Guid kept as a plain string. Each
 * property has a private backing field. Each setter passes that field by reference, with the new
 * value, to the inherited SetProperty.
 */
using SelreLix.Core.Mvvm;
using SleepInterventionSystem.Enums;

namespace SleepInterventionSystem.Models
{
    /// <summary>
    /// 设备数据。
    /// </summary>
    public class DeviceInfo : NotifyPropertyChanged
    {
        private DeviceType _type;
        /// <summary>
        /// 设备类型。
        /// </summary>
        public DeviceType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        private string _name;
        /// <summary>
        /// 设备名称。
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Stored as a string rather than a System.Guid, so no format is checked here.
        /// </summary>
        private string _guid;
        /// <summary>
        /// 设备 Guid。
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { SetProperty(ref _guid, value); }
        }
    }
}
