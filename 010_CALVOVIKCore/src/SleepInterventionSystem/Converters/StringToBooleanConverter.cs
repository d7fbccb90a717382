using System;
using System.Globalization;
using System.Text.RegularExpressions;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;
using Xamarin.Forms;

namespace SleepInterventionSystem.Converters
{
    /// <summary>
    /// 输入框失去焦点且内容无效时返回 true（显示校验提示）。参数为输入框（ConverterParameter={x:Reference ...}）
    /// </summary>
    public class StringToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// 校验类型
        /// </summary>
        public ValidationEntryType EntryType { get; set; } = ValidationEntryType.Email;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool isFocused && isFocused) && IsInvalid(EntryType, parameter as Entry);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 已输入且格式不正确
        /// </summary>
        internal static bool IsInvalid(ValidationEntryType entryType, Entry entry)
        {
            var text = entry?.Text;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            return entryType == ValidationEntryType.MobilePhone
                ? !ValidationHelper.CheckMobilePhone(text)
                : !Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
