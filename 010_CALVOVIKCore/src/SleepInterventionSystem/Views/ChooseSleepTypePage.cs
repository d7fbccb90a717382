using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// 选择睡眠方式（InterventionPageViewModel.ChooseSleepTypeCommand，未注册导航）
    /// </summary>
    public class ChooseSleepTypePage : ContentPage
    {
    }
}
