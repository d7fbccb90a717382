/*
 * Code-behind for the service list page: it reads its view model from the binding context set in
 * XAML, shows the user's logo or a default photo, and mirrors the view model's IsPaying state onto
 * the page controls.
 */
using FFImageLoading.Transformations;
using SleepInterventionSystem.ViewModels;
using System;
using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    public partial class ServiceListPage : ContentPage
    {
        ServiceListPageViewModel _vm;

        public ServiceListPage()
        {
            InitializeComponent();
            (ImageUser.Transformations[0] as CircleTransformation).BorderSize = App.ScreenService.PX["10"];
            // This must follow InitializeComponent, which sets the binding context.
            _vm = this.BindingContext as ServiceListPageViewModel;

            _vm.PropertyChanged += _vm_PropertyChanged;
            if (string.IsNullOrEmpty(_vm.Settings.User.UserLogo))
                ImageUser.Source = ImageSource.FromFile("UserPage_User_Photo_Default");
            else
                ImageUser.Source = ImageSource.FromUri(new Uri(_vm.Settings.User.UserLogo));
        }

        private void _vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ServiceListPageViewModel.IsPaying))
            {
                busyIndicator.IsVisible = _vm.IsPaying;
                // While paying, the pay button and the list are both disabled so no second payment
                // can start.
                ButtonPay.IsEnabled = ListViewService.IsEnabled = !_vm.IsPaying;
            }
        }

        private void frame_SizeChanged(object sender, EventArgs e)
        {
            var frame = sender as Frame;
            if (frame != null && frame.Width > 0 && frame.Height > 0)
                frame.CornerRadius = (float)(frame.Width > frame.Height ? frame.Width / 2 : frame.Height / 2);
        }
    }
}
