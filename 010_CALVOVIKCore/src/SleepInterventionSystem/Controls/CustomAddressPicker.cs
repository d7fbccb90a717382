using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SleepInterventionSystem.Helpers;
using Syncfusion.SfPicker.XForms;

namespace SleepInterventionSystem.Controls
{
    /// <summary>
    /// 居住地选择器：两列（城市/农村、具体类别），SelectedItem 为 { 区域, 类别 }
    /// </summary>
    public class CustomAddressPicker : SfPicker
    {
        private static readonly Dictionary<string, Dictionary<int, string>> Areas = new Dictionary<string, Dictionary<int, string>>
        {
            { "城市", AddressHelper.AddressCity },
            { "农村", AddressHelper.AddressVillage }
        };

        public CustomAddressPicker()
        {
            HeaderText = "选择居住地";
            SelectionChanged += CustomAddressPicker_SelectionChanged;
            PopulateAddressCollection(null);
        }

        /// <summary>
        /// 填充两列并选中 address（地址描述，如“大城市”）
        /// </summary>
        public void PopulateAddressCollection(string address)
        {
            var area = Areas.FirstOrDefault(a => a.Value.ContainsValue(address ?? string.Empty)).Key ?? Areas.Keys.First();
            ItemsSource = new ObservableCollection<object>
            {
                new ObservableCollection<string>(Areas.Keys),
                new ObservableCollection<string>(Areas[area].Values)
            };
            SelectedItem = new ObservableCollection<object> { area, Areas[area].ContainsValue(address ?? string.Empty) ? address : Areas[area].Values.First() };
        }

        // 区域改变时更新第二列
        private void CustomAddressPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.NewValue is IList selection && selection.Count == 2 && ItemsSource is ObservableCollection<object> columns
                && selection[0] is string area && Areas.ContainsKey(area) && !Areas[area].ContainsValue(selection[1] as string ?? string.Empty))
            {
                columns[1] = new ObservableCollection<string>(Areas[area].Values);
                SelectedItem = new ObservableCollection<object> { area, Areas[area].Values.First() };
            }
        }
    }
}
