/*
 * Tabbed-page view model that adds no members and passes the navigation service straight to
 * ActiveAwareViewModelBase.
 */
using SelreLix.Core.Services;
using Prism.Navigation;
using SleepInterventionSystem.Helpers;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    public class MainPrismTabbedPageViewModel : ActiveAwareViewModelBase
    {

        public MainPrismTabbedPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

    }
}
