/*
 * Keeps the report-chart web page in step with the app theme. The constructor subscribes to the
 * static ThemeHelper.ThemeChanged event and Destroy unsubscribes. Each change calls a day or night
 * JavaScript function through EvaluateJavascript.
 */
using Prism.Navigation;
using Prism.Services;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;
using System;
using System.Threading.Tasks;

namespace SleepInterventionSystem.ViewModels
{
    public class HistoryPageViewModel : ViewModelBase
    {
        /// <summary>
        /// The view supplies this delegate; while it is null, ChangeTheme does nothing.
        /// </summary>
        public Func<string, Task<string>> EvaluateJavascript { get; set; }

        public System.Windows.Input.ICommand InvokeActionCommand { get; }

        public HistoryPageViewModel
                (INavigationService navigationService) : base(navigationService)
        {
            Title = "报告图表";
            ThemeHelper.ThemeChanged += ThemeHelper_ThemeChanged;
        }

        private void ThemeHelper_ThemeChanged(object sender, EventArgs e) => ChangeTheme();

        public override void Destroy()
        {
            base.Destroy();
            // ThemeChanged is static, so without this the helper would keep the view model alive
            // and keep calling into a dead page.
            ThemeHelper.ThemeChanged -= ThemeHelper_ThemeChanged;
        }

        internal async void ChangeTheme()
        {
            if (EvaluateJavascript != null)
            {
                // "light" in any letter case selects appChangeDay(); every other theme name
                // selects appChangeNight().
                var result = await EvaluateJavascript(
                    ThemeHelper.CurrentTheme.ToLower() == "light" ? "appChangeDay()" : "appChangeNight()");

                Console.WriteLine("EvaluateJavascript result = " + result);
            }
        }
    }
}
