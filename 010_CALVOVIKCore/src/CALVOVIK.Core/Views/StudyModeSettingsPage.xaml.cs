/*
 * Lets the user set a study mode's countdown duration with a Syncfusion picker whose two columns
 * hold hours and minutes. The view model is taken from the page's binding context. Tapping presets
 * the picker to the stored duration and opens it. Confirming writes the chosen time back into the
 * view model's mode settings.
 */
using Syncfusion.SfPicker.XForms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CALVOVIK.Core.ViewModels;

namespace CALVOVIK.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudyModeSettingsPage : ContentPage
    {
        public StudyModeSettingsPageViewModel VM { get; set; }

        public StudyModeSettingsPage()
        {
            InitializeComponent();

            // This must run after InitializeComponent, because the binding context is set from
            // XAML; the cast throws if the context is a different type.
            VM = (StudyModeSettingsPageViewModel)this.BindingContext;
        }

        private void YJSM_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            TimePicker.IsOpen = false;
            // The current duration seeds the selection, e.g. 1h30m selects {"1","30"}.
            TimePicker.SelectedItem = new string[] { VM.ModeSettings.CountDownTime.Hours.ToString(), VM.ModeSettings.CountDownTime.Minutes.ToString() };
            TimePicker.IsOpen = true;
        }


        private void CustomTimePicker_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            SfPicker picker = sender as SfPicker;
            if (picker != null)
            {
                IList items = picker.SelectedItem as IList;
                // Only a two-item selection of hours and minutes is applied; any other shape is
                // ignored.
                if (items != null && items.Count == 2)
                {
                    string hour = items[0].ToString();
                    string min = items[1].ToString();
                    // int.Parse throws on non-numeric items; seconds are always zero.
                    TimeSpan ts = new TimeSpan(int.Parse(hour), int.Parse(min), 0);
                    // A 0-hour, 0-minute choice shows a notice and keeps the previous countdown.
                    if (ts == TimeSpan.Zero)
                    {
                        VM.NotifyService.Long("倒计时时间过短");
                        return;
                    }
                    VM.ModeSettings.CountDownTime = ts;
                }
            }
        }


        /// <summary>
        /// Provides eight colour names, in the order they are added.
        /// </summary>
        public class ColorInfo
        {
            ObservableCollection<string> _color;
            public ObservableCollection<string> Colors
            {
                get { return _color; }
                set { _color = value; }
            }
            public ColorInfo()
            {
                this.Colors = new ObservableCollection<string>();
                this.Colors.Add("Red");
                this.Colors.Add("Green");
                this.Colors.Add("Yellow");
                this.Colors.Add("Blue");
                this.Colors.Add("SkyBlue");
                this.Colors.Add("Orange");
                this.Colors.Add("Gray");
                this.Colors.Add("Pink");
            }
        }

    }
}
