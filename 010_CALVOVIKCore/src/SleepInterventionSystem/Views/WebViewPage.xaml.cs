using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            InitializeComponent();
        }
    }
}
