using Prism.Navigation;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Views;
using System.Windows.Input;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 选择睡眠方式：保存所选的 SleepType，进入智能助眠或普通助眠设置
    /// </summary>
    public class ChooseSleepTypePageViewModel : ViewModelBase
    {
        public ICommand ChooseSleepTypeCommand { get; }

        public ChooseSleepTypePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "选择助眠方式";
            ChooseSleepTypeCommand = new Command<SleepType>(async sleepType =>
            {
                Settings.Instance.SleepType = sleepType;
                await NavigateAsync(sleepType == SleepType.Auto ? nameof(AutoSleepSettingsPage) : nameof(ManualSleepSettingsPage));
            }, sleepType => AllowNavigation());
        }
    }
}
