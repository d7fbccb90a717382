using System;
using System.Globalization;
using SleepInterventionSystem.Enums;
using Xamarin.Forms;

namespace SleepInterventionSystem.Converters
{
    /// <summary>
    /// 输入框焦点与校验结果 → 外框颜色（获得焦点：主题色；内容无效：红色；否则按页面样式）。参数为输入框
    /// </summary>
    public class ErrorValidationColorConverter : IValueConverter
    {
        /// <summary>
        /// 校验类型
        /// </summary>
        public ValidationEntryType EntryType { get; set; } = ValidationEntryType.Email;

        /// <summary>
        /// 页面样式：0 无边框，其它为灰色边框
        /// </summary>
        public int PageVariantParameter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isFocused && isFocused)
            {
                return Color.FromHex("#32C4AC");
            }
            if (StringToBooleanConverter.IsInvalid(EntryType, parameter as Entry))
            {
                return Color.FromHex("#FF4A4A");
            }
            return PageVariantParameter == 0 ? Color.Transparent : Color.FromHex("#CED2D9");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
