using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Syncfusion.SfPicker.XForms;

namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 日期选择器：三列（年、月、日），SelectedItem 为 { "yyyy", "M", "dd" }
    /// </summary>
    public class CustomDatePicker : SfPicker
    {
        public CustomDatePicker()
        {
            HeaderText = "选择日期";
            ColumnHeaderText = new ObservableCollection<string> { "年", "月", "日" };
            ShowColumnHeader = true;
            ItemsSource = new ObservableCollection<object>
            {
                new ObservableCollection<string>(Enumerable.Range(1900, DateTime.Now.Year - 1899).Select(i => i.ToString())),
                new ObservableCollection<string>(Enumerable.Range(1, 12).Select(i => i.ToString())),
                new ObservableCollection<string>(Enumerable.Range(1, 31).Select(i => i.ToString("00")))
            };
            OkButtonClicked += CustomDatePicker_OkButtonClicked;
        }

        // 确定前把日限制在当月天数内（如 2 月 31 日 → 2 月 28/29 日）
        private void CustomDatePicker_OkButtonClicked(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItem is IList ls && ls.Count == 3
                && int.TryParse(ls[0]?.ToString(), out var year) && int.TryParse(ls[1]?.ToString(), out var month) && int.TryParse(ls[2]?.ToString(), out var day))
            {
                var days = DateTime.DaysInMonth(year, month);
                if (day > days)
                {
                    SelectedItem = new ObservableCollection<object> { ls[0], ls[1], days.ToString("00") };
                }
            }
        }
    }
}
