/*
 * Shows a card whose title label depends on whether a UserModel is bound. Setting User through the
 * bindable property moves the PropertyChanged subscription from the old model to the new one, then
 * refreshes the label.
 */
using System.ComponentModel;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using SleepInterventionSystem.Models;

namespace SleepInterventionSystem.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VIPCard : ContentView
    {
        public static readonly BindableProperty UserProperty =
            BindableProperty.Create("User", typeof(UserModel), typeof(VIPCard), null, BindingMode.OneWay, null, OnUserPropertyChanged);

        /// <summary>
        /// Static callback from the bindable property; the non-UserModel values become null through
        /// the as casts.
        /// </summary>
        private static void OnUserPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is VIPCard vipCard)
            {
                vipCard.OnUserChanged(oldValue as UserModel, newValue as UserModel);
            }
        }
        /// <summary>
        /// Detaching from the old model before attaching to the new one keeps a replaced user from
        /// still holding a handler on this card.
        /// </summary>
        private void OnUserChanged(UserModel oldUser, UserModel newUser)
        {
            if (oldUser != null)
            {
                oldUser.PropertyChanged -= _user_PropertyChanged;
            }
            if (newUser != null)
            {
                newUser.PropertyChanged += _user_PropertyChanged;
            }

            Update();
        }

        public UserModel User
        {
            get { return (UserModel)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        public VIPCard()
        {
            InitializeComponent();
        }

        private void _user_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void Update()
        {
            // A null user gets one title; every non-null user gets the other, whatever its fields
            // hold.
            if(User == null)
            {
                LabelTitle.Text = "成为会员";
            }
            else
            {
                LabelTitle.Text = "普通会员";
            }
        }
    }
}
