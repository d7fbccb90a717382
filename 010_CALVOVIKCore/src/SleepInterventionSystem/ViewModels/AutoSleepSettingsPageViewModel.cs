using Prism.Navigation;
using SelreLix.Core.Services;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 自动睡眠设置：定时结束与倒计时二选一
    /// </summary>
    public class AutoSleepSettingsPageViewModel : ViewModelBase
    {
        public AutoSleepSettings SleepSettings { get; }

        public INotifyService NotifyService { get; }

        public AutoSleepSettingsPageViewModel(INavigationService navigationService, INotifyService notifyService) : base(navigationService)
        {
            NotifyService = notifyService;
            SleepSettings = Settings.Instance.AutoSleepSettings;
            Title = StringHelper.GetSleepTypeString(SleepType.Auto) + "设置";
        }

        public void ChangeAutoSleepTime(SleepTimeMode mode, bool isEnabled)
        {
            mode.IsEnabled = isEnabled;
            var other = mode == SleepSettings.AlarmTimeMode ? SleepSettings.CountDownTimeMode : SleepSettings.AlarmTimeMode;
            other.IsEnabled = !isEnabled;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            Settings.Instance.UpdateSleepSettings(SleepSettings);
        }
    }
}
