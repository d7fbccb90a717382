/*
 * Lets the user edit auto-sleep time modes. A switch forwards a mode's on/off state to the view
 * model, and tapping a mode opens one shared time picker bound to that mode. When the picker's OK
 * button fires, its hour and minute selection is parsed into a TimeSpan, countdown values are
 * range-checked, and the result is written back to the mode.
 */
using Syncfusion.SfPicker.XForms;
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.ViewModels;
using SleepInterventionSystem.Controls;
using System.Collections.ObjectModel;
using SleepInterventionSystem.Enums;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoSleepSettingsPage : ContentPage
    {
        #region -- Public Properties --

        public SleepInterventionSystem.ViewModels.AutoSleepSettingsPageViewModel VM { get; set; }

        #endregion

        #region -- Constructors --

        public AutoSleepSettingsPage()
        {
            InitializeComponent();
            // VM is read once here from the binding context set during InitializeComponent, so a
            // BindingContext assigned later is not picked up.
            VM = (AutoSleepSettingsPageViewModel)BindingContext;
        }

        #endregion


        #region -- Private Helper --

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            if (VM != null)
            {
                // The switch's binding context must be the SleepTimeMode row it sits in, or the
                // cast throws.
                VM.ChangeAutoSleepTime((SleepTimeMode)((Switch)sender).BindingContext, e.Value);
            }
        }

        private void CustomTimePicker_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            var picker = sender as Syncfusion.SfPicker.XForms.SfPicker;

            if (picker != null)
            {
                var selection = picker.SelectedItem as IList;

                // Only a two-column selection (hour, minute) is used; anything else is ignored.
                if (selection != null && selection.Count == 2)
                {
                    var mode = picker.BindingContext as SleepTimeMode;

                    if (mode != null)
                    {
                        // For example, the selection {"1","30"} becomes 01:30:00. int.Parse throws
                        // on a non-numeric entry.
                        var value = new TimeSpan(int.Parse(selection[0].ToString()), int.Parse(selection[1].ToString()), 0);

                        // A countdown must lie in (0, 12h]: zero or more than 12 hours shows a
                        // toast and leaves mode.Time unchanged. Alarm modes accept any value,
                        // including 00:00.
                        if (mode.Type == SleepTimeType.Countdown && value == TimeSpan.Zero)
                        {
                            VM.NotifyService.Long("倒计时时间过短");
                            return;
                        }
                        else if (mode.Type == SleepTimeType.Countdown && value > TimeSpan.FromHours(12))
                        {
                            VM.NotifyService.Long("倒计时时间过长");
                            return;
                        }

                        mode.Time = value;
                    }
                }
            }
        }

        /// <summary>
        /// Created on the first tap and reused for every mode, so the OK handler is attached only
        /// once.
        /// </summary>
        private CustomTimePicker TimePicker;

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var mode = ((View)sender).BindingContext as SleepTimeMode;

            if (mode != null)
            {
                if (TimePicker == null)
                {
                    TimePicker = new CustomTimePicker { Style = Application.Current.Resources["SfPickerStyle"] as Xamarin.Forms.Style, IsOpen = false };
                    TimePicker.OkButtonClicked += CustomTimePicker_OkButtonClicked;

                    Root.Children.Add(TimePicker);
                }

                TimePicker.IsOpen = false;
                // Rebinding decides which mode the OK handler writes to.
                TimePicker.BindingContext = mode;
                TimePicker.SelectedItem = new string[] { mode.Time.Hours.ToString(), mode.Time.Minutes.ToString() };
                TimePicker.HeaderText = mode.Type == SleepTimeType.Alarm ? "选择定时结束时间" : "选择倒计时时间";
                // Countdown columns are labelled hours and minutes, while alarm columns are
                // labelled clock hour and minute.
                TimePicker.Headers = mode.Type == SleepTimeType.Countdown ? new ObservableCollection<string> { "小时", "分钟" } : new ObservableCollection<string> { "点", "分" };
                TimePicker.IsOpen = true;
            }
        }
        #endregion
    }
}
