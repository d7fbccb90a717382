/*
 * Backs the profile page with the current user and the Settings singleton. The commands open the
 * phone-binding page or the QR code page, and the QR code is requested first when the user has
 * none.
 */
using Prism.Navigation;
using RestSharp;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using System.Windows.Input;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    public class EditUserInfoPageViewModel : ViewModelBase
    {
        public UserModel User { get; set; }

        public Settings Settings { get; set; }

        public ICommand BindMobilePhoneCommand { get; }

        public ICommand ShowQRCodeCommand { get; }
        public ICommand BindWeChatCommand { get; }

        public EditUserInfoPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "个人资料";
            User = Settings.Instance.User;
            Settings = Settings.Instance;

            BindMobilePhoneCommand = new Command(async () => { await NavigateAsync("BindMobilePhonePage"); }, AllowNavigation);

            ShowQRCodeCommand = new Command(async () => 
            {
                if (string.IsNullOrEmpty(User.QRCode))
                {
                    // The request is not awaited here; QRCodePage opens right after it is started.
                    WebAPIHelper.GetUserQRCode();
                }

                await NavigateAsync("QRCodePage");
            }, AllowNavigation);

            BindWeChatCommand = new Command(() => 
            {
            });
        }
    }
}
