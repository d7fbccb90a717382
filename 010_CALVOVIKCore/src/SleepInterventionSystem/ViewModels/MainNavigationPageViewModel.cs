/*
 * View model for the main navigation page that only exposes the injected notification service for
 * binding.
 */
using SelreLix.Core.Services;
using Prism.Mvvm;

namespace SleepInterventionSystem.ViewModels
{
    public class MainNavigationPageViewModel : BindableBase
    {
        public INotifyService NotifyService { get; }

        public MainNavigationPageViewModel(INotifyService notifyService)
        {
            NotifyService = notifyService;
        }
    }
}
