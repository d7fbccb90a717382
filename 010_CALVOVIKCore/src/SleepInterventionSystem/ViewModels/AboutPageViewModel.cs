using Prism.Navigation;
using Xamarin.Essentials;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 关于：应用名称与版本
    /// </summary>
    public class AboutPageViewModel : ViewModelBase
    {
        public string AppName => "e睡眠";

        public string Version => AppInfo.VersionString;

        public AboutPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "关于";
        }
    }
}
