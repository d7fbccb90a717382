using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// 动画页（已注册导航，未被打开）
    /// </summary>
    public class AnimationPage : ContentPage
    {
    }
}
