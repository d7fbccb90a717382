/*
 * Shows a user's photo, name, masked phone number and validity date, or fixed prompt texts when no
 * user is set. Assigning User goes through the bindable property callback, which moves the
 * PropertyChanged subscription from the old model to the new one and then calls Update. Update
 * queues its work on the main thread, so it may be called from any thread.
 */
using System.ComponentModel;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SleepInterventionSystem.Models;

namespace SleepInterventionSystem.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserCard : ContentView
    {
        /// <summary>
        /// Defaults to null and is one-way; the callback runs when the value changes.
        /// </summary>
        public static readonly BindableProperty UserProperty = BindableProperty.Create("User", typeof(UserModel), typeof(UserCard), null, BindingMode.OneWay, null, OnUserPropertyChanged);
        private static void OnUserPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is UserCard card)
            {
                card.OnUserChanged(oldValue as UserModel, newValue as UserModel);
            }
        }
        private void OnUserChanged(UserModel oldUser, UserModel newUser)
        {
            if(oldUser != null)
            {
                // Detaching the replaced model stops its later changes from refreshing this card.
                oldUser.PropertyChanged -= _user_PropertyChanged;
            }
            if(newUser != null)
            {
                newUser.PropertyChanged += _user_PropertyChanged;
            }
            Update();
        }
        public UserModel User
        {
            get => (UserModel)GetValue(UserProperty);
            set => SetValue(UserProperty, value);
        }
        public UserCard()
        {
            InitializeComponent();

            (ImageUser.Transformations[0] as FFImageLoading.Transformations.CircleTransformation).BorderSize = App.ScreenService.PX["15"];
        }

        private void _user_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ValidDate triggers a refresh; other property changes on the same model show up
            // only when User is set again.
            if(e.PropertyName == nameof(UserModel.ValidDate))
            {
                Update();
            }
        }

        private void Update()
        {
            // User is read inside the queued action, so the card shows whatever User holds when
            // the action runs.
            Device.BeginInvokeOnMainThread(() =>
            {
                if(User == null)
                {
                    ImageUser.Source = "UserPage_User_Photo_Default";

                    LabelUserName.Text = "立即登录";
                    LabelMobilePhone.Text = ""; //未登录
                    LabelValidDate.Text = "登录后可享受更多特权";

                    return;
                }

                if (!string.IsNullOrEmpty(User.UserLogo))
                {
                    ImageUser.Source = User.UserLogo;
                }
                else
                {
                    ImageUser.Source = "UserPage_User_Photo_Default";
                }

                LabelUserName.Text = User.Name;
                if (!string.IsNullOrEmpty(User.MobilePhone))
                {
                    // Only 11-character numbers are shown: "12345678901" becomes "（123****8901）",
                    // keeping the first three and last four characters; any other length shows
                    // nothing.
                    if (User.MobilePhone.Length == 11)
                    {
                        LabelMobilePhone.Text = "（" + User.MobilePhone.Substring(0, 3) + "****" + User.MobilePhone.Substring(7, 4) + "）";
                    }
                    else
                    {
                        LabelMobilePhone.Text = "";
                    }
                }
                else
                {
                    LabelMobilePhone.Text = "";
                }

                // On iOS the validity line is always blank.
                LabelValidDate.Text = (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS || string.IsNullOrEmpty(User.ValidDate)) ? "" : "有效期至 " + User.ValidDate;
            });
        }
    }
}
