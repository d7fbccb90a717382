using System;
using System.Globalization;
using SleepInterventionSystem.Enums;
using Xamarin.Forms;

namespace SleepInterventionSystem.Converters
{
    /// <summary>
    /// 性别 ↔ “男”/“女”
    /// </summary>
    public class GenderToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as Gender?)
            {
                case Gender.Male:
                    return "男";
                case Gender.Female:
                    return "女";
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case "男":
                    return Gender.Male;
                case "女":
                    return Gender.Female;
                default:
                    return Gender.Unknown;
            }
        }
    }
}
