using System;
using System.Globalization;
using SleepInterventionSystem.Helpers;
using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// 设备设置 → 是否显示升级（当前版本与最新版本不同）
    /// </summary>
    public class UpdateVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DeviceSettings ds && ds.CurrentVersion != ds.LatestVersion;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 设备当前版本 → 文本
    /// </summary>
    public class DeviceVersionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var version = value as string;
            return string.IsNullOrEmpty(version) ? string.Empty : "固件版本：" + version;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 设备端点 → 是否可见（已绑定设备时可见）
    /// </summary>
    public class EndPointToIsVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
