using System.Collections.ObjectModel;
using System.Linq;
using Syncfusion.SfPicker.XForms;

namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 时间选择器：两列（时、分），SelectedItem 为 { 时, 分 } 字符串
    /// </summary>
    public class CustomTimePicker : SfPicker
    {
        private ObservableCollection<string> _headers;

        public CustomTimePicker()
        {
            Headers = new ObservableCollection<string>();
            ShowColumnHeader = true;
            PopulateTimeCollection(0, 23, 0, 59);
        }

        /// <summary>
        /// 列标题
        /// </summary>
        public ObservableCollection<string> Headers
        {
            get { return _headers; }
            set
            {
                _headers = value;
                ColumnHeaderText = value;
            }
        }

        /// <summary>
        /// 填充时、分两列
        /// </summary>
        public void PopulateTimeCollection(int minHour, int maxHour, int minMinute, int maxMinute)
        {
            ItemsSource = new ObservableCollection<object> { Range(minHour, maxHour), Range(minMinute, maxMinute) };
        }

        private static ObservableCollection<string> Range(int from, int to)
        {
            return new ObservableCollection<string>(Enumerable.Range(from, to - from + 1).Select(i => i.ToString()));
        }
    }
}
