/*
 * Backs the message-feedback page by setting its title and a fixed web address, which the view
 * binds through WebViewSource; SetProperty raises change notification.
 */
using Prism.Navigation;

namespace SleepInterventionSystem.ViewModels
{
    public class FeedbackPageViewModel : ViewModelBase
    {
        public FeedbackPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "留言反馈";
            WebViewSource = "https://www.sleepcloud.example/vue-examine-backend/#/UpLoad";
        }

        string webViewSource;

        public string WebViewSource
        {
            get { return webViewSource; }
            set { SetProperty(ref webViewSource, value); }
        }
    }
}
