using Prism.Navigation;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 动画页（已注册导航，未被打开）
    /// </summary>
    public class AnimationPageViewModel : ViewModelBase
    {
        public AnimationPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
