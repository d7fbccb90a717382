using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;

namespace SleepInterventionSystem.Converters
{
    /// <summary>
    /// TimeSpan → 文本。参数为格式：H 时、m 分（连写几位补零到几位），其它字符原样，如 "HH:mm"、"H小时m分钟"
    /// </summary>
    public class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TimeSpan time))
            {
                return string.Empty;
            }

            var format = (parameter as string ?? "HH:mm").Trim('\'');
            var sb = new StringBuilder();
            for (int i = 0; i < format.Length;)
            {
                var c = format[i];
                var n = 1;
                while (i + n < format.Length && format[i + n] == c)
                {
                    n++;
                }
                switch (c)
                {
                    case 'H':
                        sb.Append(((int)time.TotalHours).ToString(new string('0', n)));
                        break;
                    case 'm':
                        sb.Append(time.Minutes.ToString(new string('0', n)));
                        break;
                    default:
                        sb.Append(c, n);
                        break;
                }
                i += n;
            }
            return sb.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
