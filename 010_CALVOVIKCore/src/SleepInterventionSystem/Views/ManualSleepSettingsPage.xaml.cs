/*
 * Lets the user set a countdown for each of three audio plan modes. Tapping a row records that
 * mode in _audioPlanMode and opens a shared hour/minute picker preset to the mode's stored time.
 * Confirming the picker checks the chosen time and writes it back to the view model's
 * SleepSettings property for that recorded mode.
 */
using Prism.Mvvm;
using SleepInterventionSystem.Controls;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.ViewModels;
using Syncfusion.SfPicker.XForms;
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualSleepSettingsPage : ContentPage
    {
        /// <summary>
        /// Set by a tap handler before the picker opens and read when OK is clicked, so the
        /// confirmed time goes to the row that was tapped.
        /// </summary>
        AudioPlanMode _audioPlanMode;

        /// <summary>
        /// Null until the first tap; then created once and reused by every row.
        /// </summary>
        CustomTimePicker TimePicker;

        public ManualSleepSettingsPageViewModel VM { get; set; }
        public ManualSleepSettingsPage()
        {
            InitializeComponent();
            VM = BindingContext as ManualSleepSettingsPageViewModel;
        }

        private void CustomTimePicker_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            if (sender is SfPicker picker)
            {
                // The selection must be exactly two items, hours then minutes; any other shape is
                // ignored without notice.
                if (picker.SelectedItem is IList list && list.Count == 2)
                {
                    // For example, {"1","30"} becomes 01:30:00.
                    var time = new TimeSpan(int.Parse(list[0].ToString()), int.Parse(list[1].ToString()), 0);

                    // A zero time shows a notice and leaves the setting unchanged.
                    if (time == TimeSpan.Zero)
                    {
                        VM.NotifyService.Long("倒计时时间过短");
                        return;
                    }
                    else if (time > TimeSpan.FromHours(12))
                    {
                        VM.NotifyService.Long("倒计时时间过长");
                        return;
                    }

                    switch (_audioPlanMode)
                    {
                        case AudioPlanMode.YJSM:
                            VM.SleepSettings.YJSMSleepTime = time; break;                       
                        case AudioPlanMode.WSXQ:
                            VM.SleepSettings.WSXQSleepTime = time; break;
                        case AudioPlanMode.QLZM:
                            VM.SleepSettings.QLZMSleepTime = time; break;
                    }
                }
            }
        }

        private void YJSM_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            _audioPlanMode = AudioPlanMode.YJSM;
            TapGestureRecognizer_Tapped(VM.SleepSettings.YJSMSleepTime);
        }

        private void WSXQ_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            _audioPlanMode = AudioPlanMode.WSXQ;
            TapGestureRecognizer_Tapped(VM.SleepSettings.WSXQSleepTime);
        }

        private void QLZM_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            _audioPlanMode = AudioPlanMode.QLZM;
            TapGestureRecognizer_Tapped(VM.SleepSettings.QLZMSleepTime);
        }

        void TapGestureRecognizer_Tapped(TimeSpan time)
        {
            if (TimePicker == null)
            {
                TimePicker = new CustomTimePicker
                {
                    Style = Application.Current.Resources["SfPickerStyle"] as Style,
                    IsOpen = false,
                    HeaderText = "选择倒计时时间",
                    Headers=new System.Collections.ObjectModel.ObservableCollection<string> { "小时", "分钟" },
                };

                TimePicker.PopulateTimeCollection(0, 12, 0, 59);
                TimePicker.OkButtonClicked += CustomTimePicker_OkButtonClicked;
                Root.Children.Add(TimePicker);
            }

            // Setting IsOpen to false before true means each tap reopens the picker with the new
            // preset, even if it was left open.
            TimePicker.IsOpen = false;
            // Only the Hours and Minutes parts are shown, so 01:30:00 presets {"1","30"}.
            TimePicker.SelectedItem = new string[] { time.Hours.ToString(),time.Minutes.ToString()};
            TimePicker.IsOpen = true;
        }
    }
}
