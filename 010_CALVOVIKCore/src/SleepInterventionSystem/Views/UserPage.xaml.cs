/*
 * Xamarin.Forms page that loads its XAML, then subscribes to property changes of its
 * UserPageViewModel binding context.
 */
using Prism.Navigation;
using SleepInterventionSystem.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPage : ContentPage
    {
        private UserPageViewModel _vm = null;
        public UserPage()
        {
            InitializeComponent();
            // Needs a UserPageViewModel context; otherwise the cast gives null and the next line
            // throws.
            this._vm = BindingContext as UserPageViewModel;
            _vm.PropertyChanged += _vm_PropertyChanged;
        }

        private void _vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
    }
}
