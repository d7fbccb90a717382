/*
 * Page code-behind that, when a permitted tracking-button click arrives, starts the button's
 * tracking and runs the view model's request command.
 */
using SleepInterventionSystem.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindMobilePhonePage : ContentPage
    {
        BindMobilePhonePageViewModel vm;

        public BindMobilePhonePage()
        {
            InitializeComponent();
            // Read after InitializeComponent so any BindingContext the XAML assigns is already
            // set.
            this.vm = (BindMobilePhonePageViewModel)BindingContext;
        }

        void TrackingButton_Clicked(object sender, EventArgs e)
        {
            var btn = sender as Controls.TrackingButton;
            // Nothing happens unless the sender is a TrackingButton and the view model allows a
            // request.
            if (btn != null && vm.CanRequestVCode())
            {
                btn.StartTracking();
                vm.RequestVCodeCommand.Execute(null);
            }
        }
    }
}
