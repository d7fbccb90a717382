/*
 * Edits shared manual sleep settings: the constructor takes them from Settings.Instance and titles
 * the page by sleep type, and leaving the page hands them back to UpdateSleepSettings.
 */
using SelreLix.Core.Services;
using Prism.Navigation;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;

namespace SleepInterventionSystem.ViewModels
{
    public class ManualSleepSettingsPageViewModel : ViewModelBase
    {
        public ManualSleepSettings SleepSettings { get; }

        public INotifyService NotifyService { get; }

        public ManualSleepSettingsPageViewModel(INavigationService navigationService, INotifyService notifyService) : base(navigationService)
        {
            NotifyService = notifyService;

            // Otherwise SleepSettings stays null, and null is what OnNavigatedFrom then passes on.
            if (Settings.Instance.SleepType == SleepType.Sleep)
            {
                SleepSettings = Settings.Instance.ManualSleepSettings;
            }

            // The title is the sleep-type name followed by 设置 (settings).
            Title = StringHelper.GetSleepTypeString(Settings.Instance.SleepType) + "设置";
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            Settings.Instance.UpdateSleepSettings(SleepSettings);
        }
    }
}
