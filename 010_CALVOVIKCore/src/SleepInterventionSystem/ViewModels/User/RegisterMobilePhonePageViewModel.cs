/*
 * Binds a mobile phone to the logged-in account; the base class performs the binding and then
 * calls BindMobilePhoneSucceed, which routes on much like the login page: to UpdateUserInfoPage
 * when basic info is incomplete, to DeviceListPage on the app's first launch, and otherwise to the
 * main tabbed page with its three tabs.
 */
using System;
using Acr.UserDialogs;
using SelreLix.Core.Services;
using Prism.Navigation;
using Prism.Services;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;

namespace SleepInterventionSystem.ViewModels
{
    public class RegisterMobilePhonePageViewModel : BindMobilePhonePageBaseViewModel
    {

        private UserModel user;
        public UserModel User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        public RegisterMobilePhonePageViewModel(INavigationService navigationService
            , INotifyService notifyService
            , IPageDialogService pageDialogService
            , IUserDialogs userDialogs
            ) : base(navigationService, notifyService, pageDialogService, userDialogs)
        {

        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The user is loaded only on a fresh navigation, not when coming back to this page.
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.New)
            {
                User = Settings.Instance.User;
            }
        }

        protected override async System.Threading.Tasks.Task BindMobilePhoneSucceed()
        {
            User = Settings.Instance.User; // 合并账户后为合并到的账户
            // Reads the refreshed user through the backing field set just above.
            if (!user.CheckBasicInfo())
            {
                await NavigationService.NavigateAsync("UpdateUserInfoPage");
            }
            else
            {
                if (App.IsFirstLaunchEver)
                {
                    await NavigationService.NavigateAsync("DeviceListPage");
                }
                else
                {
                    await NavigationService.NavigateAndPopupAllAsync("MainPrismTabbedPage?createTab=InterventionPage&createTab=HistoryPage&createTab=UserPage");
                }
            }
        }
    }
}
