/*
 * Binds a settings page to the shared study-mode settings object. The object is written back to
 * the global settings when the page is navigated away from, so edits made through the page are
 * stored on leaving.
 */
using SelreLix.Core.Services;
using Prism.Navigation;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.ViewModels;

namespace CALVOVIK.Core.ViewModels
{
    public class StudyModeSettingsPageViewModel : ViewModelBase
    {
        public ModeSettings ModeSettings { get; }

        public INotifyService NotifyService { get; }

        public StudyModeSettingsPageViewModel(
            INavigationService navigationService,
            INotifyService notifyService)
            : base(navigationService)
        {
            NotifyService = notifyService;
            ModeSettings = Settings.Instance.StudyModeSettings;
            Title = "设置";
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // The same instance taken in the constructor is assigned back, which makes the
            // Settings setter run with the edited values.
            Settings.Instance.StudyModeSettings = ModeSettings;
        }
    }
}
