using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// 应用的导航页（MainNavigationPage/LoginPage、MainNavigationPage/MainPrismTabbedPage?...）
    /// </summary>
    public class MainNavigationPage : NavigationPage
    {
    }
}
