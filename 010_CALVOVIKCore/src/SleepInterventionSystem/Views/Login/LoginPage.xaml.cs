/*
 * Code-behind for a login page that switches one entry field between password and
 * verification-code modes. The constructor takes the view model from the XAML-set BindingContext
 * and subscribes to its changes. When LoginType changes, the handler rebinds the entry text and
 * the login button command to the matching view model members.
 */
using SleepInterventionSystem.ViewModels;
using System.ComponentModel;
using SleepInterventionSystem.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        #region Fields

        private LoginPageViewModel _vm;

        #endregion

        #region Constructors

        public LoginPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // Relies on InitializeComponent having set BindingContext, so it must run after that
            // call; a different context type throws here.
            _vm = (LoginPageViewModel)BindingContext;
            _vm.PropertyChanged += LoginPage_PropertyChanged;

            slThridLogin.IsVisible = false;
        }

        #endregion

        #region PrivateMethods

        private void LoginPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LoginPageViewModel.LoginType))
            {
                // Any other LoginType value leaves the controls as they were.
                switch (_vm.LoginType)
                {
                    case LoginType.Password:
                        VCodeEntry.IsPassword = true;
                        VCodeEntry.Placeholder = "输入密码";
                        btnTracking.IsVisible = false;
                        // SetBinding replaces the entry's previous text binding, so typed text
                        // goes only to Password in this mode.
                        VCodeEntry.SetBinding(Entry.TextProperty, nameof(_vm.Password));
                        btnLogin.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, nameof(_vm.LoginCommand));
                        break;
                    case LoginType.VCode:
                        VCodeEntry.IsPassword = false;
                        VCodeEntry.Placeholder = "输入验证码";
                        btnTracking.IsVisible = true;
                        VCodeEntry.SetBinding(Entry.TextProperty, nameof(_vm.VCode));
                        btnLogin.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, nameof(_vm.VCodeLoginCommand));
                        break;
                }
            }
        }

        #endregion
    }
}
