/*
 * Page view model for a web view. OnNavigatedTo copies the "Title" and "Source" navigation
 * parameters into Title and Source for the page to bind to.
 */
using Prism.Navigation;

namespace SleepInterventionSystem.ViewModels
{
    public class WebViewPageViewModel : ViewModelBase
    {
        private string source;
        public string Source
        {
            get { return source; }
            set { SetProperty(ref source, value); }
        }

        public WebViewPageViewModel(INavigationService navigationService) : base(navigationService)
        {

        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Both keys are read as strings, and nothing here checks whether they were supplied.
            Title = parameters.GetValue<string>("Title");
            Source = parameters.GetValue<string>("Source");
        }
    }
}
