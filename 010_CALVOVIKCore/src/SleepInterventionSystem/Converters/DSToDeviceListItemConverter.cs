using System;
using System.Globalization;
using SleepInterventionSystem.Helpers;
using Xamarin.Forms;

namespace SleepInterventionSystem.Converters
{
    /// <summary>
    /// 设备设置 → 设备列表项图片（DeviceList_Button_{设备类型}_{Bind/UnBind}）
    /// </summary>
    public class DSToDeviceListItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DeviceSettings ds
                ? ImageSource.FromFile($"DeviceList_Button_{ds.DeviceType}_{(ds.EndPoint != null ? "Bind" : "UnBind")}")
                : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
