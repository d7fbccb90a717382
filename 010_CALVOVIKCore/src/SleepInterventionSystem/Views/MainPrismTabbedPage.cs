using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// 主界面标签页：由导航参数 createTab 创建“状态评估”“报告图表”“我的”三页
    /// </summary>
    public class MainPrismTabbedPage : TabbedPage
    {
        public MainPrismTabbedPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
