using System;
using System.Globalization;
using Xamarin.Forms;

namespace SleepInterventionSystem.Converters
{
    /// <summary>
    /// 用户 → 是否可见。参数 True：已登录时可见；False：未登录时可见
    /// </summary>
    public class UserToIsVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibleWithUser = parameter == null || bool.Parse(parameter.ToString());
            return (value != null) == visibleWithUser;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
