/*
 * Edits and saves the user's profile. On a fresh navigation OnNavigatedTo copies
 * Settings.Instance.User into the bound NickName, Gender, Birth and Address; SaveCommand validates
 * them, sends them to WebAPIHelper.UpdateUserInfo and then navigates onward. Gender is kept as a
 * display string and converted to and from the Gender enum through GenderToStringConverter, whose
 * Male and Female strings fill Genders.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using SelreLix.Core.Services;
using Plugin.SimpleAudioPlayer;
using Prism.Commands;
using Prism.Navigation;
using SleepInterventionSystem.Converters;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    public class UpdateUserInfoPageViewModel : ViewModelBase
    {
        GenderToStringConverter genderToStringConverter;

        public IEnumerable<string> Genders { get; }

        public ICommand SaveCommand { get; }
        public event EventHandler Navigated;

        public UpdateUserInfoPageViewModel(INavigationService navigationService, INotifyService notifyService, IUserDialogs userDialogs) : base(navigationService)
        {
            genderToStringConverter = new GenderToStringConverter();
            // Only Male and Female are offered; Unknown is never a choice, so the save check can
            // treat it as not selected.
            Genders = new List<string>() { (string)genderToStringConverter.Convert(Enums.Gender.Male, typeof(string), null, null), (string)genderToStringConverter.Convert(Enums.Gender.Female,typeof(string),null,null) };

            // Defaults to the current time; OnNavigatedTo replaces it only when a stored birth
            // date is set.
            Birth = DateTime.Now;

            SaveCommand = new DelegateCommand(async () =>
            {
                await RunTask(Device.InvokeOnMainThreadAsync(async () =>
                {
                    // Fields are checked in the order nickname, gender, address, and only the
                    // first missing one is reported; the request is not sent in that case.
                    string errMsg = string.Empty;
                    if (string.IsNullOrEmpty(NickName))
                    {
                        errMsg = "请填写昵称";
                    }
                    else if ((Gender)genderToStringConverter.ConvertBack(Gender, typeof(Gender), null, null) == Enums.Gender.Unknown)
                    {
                        errMsg = "请选择性别";
                    }
                    else if (string.IsNullOrEmpty(Address))
                    {
                        errMsg = "请选择居住地";
                    }

                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        notifyService.Long(errMsg);
                        return;
                    }

                    // The loading indicator is hidden after the request whichever way it ends, but
                    // on success only after the navigation has been awaited.
                    userDialogs.ShowLoading("保存信息中");
                    // The address string is turned into a code by AddressHelper before sending.
                    WebAPIResponse response = await WebAPIHelper.UpdateUserInfo(Settings.Instance.UUID, NickName, (Gender)genderToStringConverter.ConvertBack(Gender, typeof(Gender), null, null), Birth, AddressHelper.GetAddressCode(Address));
                    if (!string.IsNullOrEmpty(response.Message))
                    {
                        notifyService.Long("更新用户信息失败。" + response.Message);
                    }
                    else
                    {
                        // On the first app launch the user goes on to DeviceListPage; otherwise
                        // NavigateAndPopupAllAsync opens MainPrismTabbedPage created with
                        // InterventionPage, HistoryPage and UserPage tabs.
                        if (App.IsFirstLaunchEver)
                        {
                            await navigationService.NavigateAsync("DeviceListPage");
                        }
                        else
                        {
                            await NavigationService.NavigateAndPopupAllAsync("MainPrismTabbedPage?createTab=InterventionPage&createTab=HistoryPage&createTab=UserPage");
                        }
                    }
                    userDialogs.HideLoading();
                }));
            }, AllowNavigation);
        }

        string nickName;
        public string NickName
        {
            get { return nickName; }
            set { SetProperty(ref nickName, value); }
        }

        string gender;
        public string Gender
        {
            get { return gender; }
            set { SetProperty(ref gender, value); }
        }

        DateTime birth;
        public DateTime Birth
        {
            get { return birth; }
            set { SetProperty(ref birth, value); }
        }

        string address;
        public string Address
        {
            get { return address; }
            set { SetProperty(ref address, value); }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                UserModel user = Settings.Instance.User;
                if (user != null)
                {
                    NickName = user.NickName;
                    // Unknown maps to null so no gender appears chosen, which the save check then
                    // rejects.
                    Gender = user.Gender == Enums.Gender.Unknown ? null : (string)genderToStringConverter.Convert(user.Gender, typeof(string), null, null);
                    // A default DateTime means no stored birth date, so the current-time default
                    // is kept.
                    if (user.Birth != default(DateTime))
                    {
                        Birth = user.Birth;
                    }
                    Address = user.Address;
                    // Raised only when a stored user exists, and after all fields are filled.
                    Navigated?.Invoke(this, new EventArgs());
                }
            }
        }
    }
}
