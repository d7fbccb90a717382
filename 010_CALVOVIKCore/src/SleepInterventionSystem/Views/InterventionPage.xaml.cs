/*
 * Runs a sleep-intervention page that connects its view model to a sleep control. The constructor
 * takes the view model from the binding context and resolves a wave calculator from the Prism
 * container. On Android it also resolves a keep-alive service. It initializes the control with
 * these and exposes it through the static SleepControl property. Auto-start and resume events from
 * the view model are forwarded to the control. Both buttons ask for confirmation and stop a
 * running session before running a view model command. Navigating to the page as a new entry calls
 * the view model's Appear.
 */
using System;
using SelreLix.Core.Services;
using MindReadingBand.Controls;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using SleepInterventionSystem.Controls;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using SleepInterventionSystem.ViewModels;
using BRARENEX.Standard.WaveCalculatorPlugin;
using Xamarin.Forms;

namespace SleepInterventionSystem.Views
{
    /// <summary>
    /// Represents the intervention page.
    /// </summary>
    public partial class InterventionPage : ContentPage, INavigationAware
    {
        #region Fields
        // Represents the view model.
        private InterventionPageViewModel _vm;

        // Represents the keep live service.
        private static IKeepLiveService _keepLiveService;

        /// <summary>
        /// Represents the sleep control.
        /// </summary>
        public static ISleepControl SleepControl { get; private set; }

        /// <summary>
        /// Represents the time remaining.
        /// </summary>
        public int Remaining { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initialize a new instance of the <see cref="InterventionPage"/> class.
        /// </summary>
        public InterventionPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // The service is held in a static field, so it is resolved at most once per process
            // and only on Android; on other platforms Initialize receives null.
            if (Device.RuntimePlatform == Device.Android) if (_keepLiveService == null) _keepLiveService = Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IKeepLiveService)) as IKeepLiveService;
            // After InitializeComponent the binding context must already be an
            // InterventionPageViewModel, otherwise this cast throws.
            _vm = (InterventionPageViewModel)BindingContext;
            _vm.AutoStarted += _vm_AutoStarted;
            _vm.Resumed += _vm_Resumed;
            MindReadingControl.Initialize(_vm.UserDialogs, _vm.NavigationService, _vm.PageDialogService, _vm.NotifyService, _keepLiveService, Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IWaveCalculator)) as IWaveCalculator);
            // Because the property is static, each newly constructed page overwrites it, so it
            // always refers to the latest page's control.
            SleepControl = MindReadingControl;
        }
        private bool checkUpdate = true;
        private void _vm_Resumed(object sender, EventArgs e)
        {
            SleepControl.Resume();
        }

        private void _vm_AutoStarted(object sender, EventArgs e)
        {
            // Start runs on the main thread regardless of which thread raised AutoStarted.
            Device.BeginInvokeOnMainThread(() =>
            {
                SleepControl.Start();
            });
        }
        #endregion

        #region Event Handlers
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            // Only a running session needs confirmation; if the user cancels, the method returns
            // and the command is never executed.
            if (SleepControl.Status == Enums.ProcessStatus.IsStarted)
            {
                bool result = await _vm.PageDialogService.DisplayAlertAsync("提示", "是否要结束" + StringHelper.GetProjectString(), "确定", "取消");
                if (!result)
                {
                    return;
                }
                // Stop is awaited so the session has ended before the sleep-type selection command
                // runs.
                await SleepControl.Stop();
            }
            _vm.ChooseSleepTypeCommand.Execute(null);
        }

        private async void btnSettings_Clicked(object sender, EventArgs e)
        {
            // Same confirm-and-stop guard as the other button, here before opening settings.
            if (SleepControl.Status == Enums.ProcessStatus.IsStarted)
            {
                bool result = await _vm.PageDialogService.DisplayAlertAsync("提示", "是否要结束" + StringHelper.GetProjectString(), "确定", "取消");
                if (!result)
                {
                    return;
                }
                await SleepControl.Stop();
            }
            _vm.SettingsCommand.Execute(null);
        }
        #endregion

        #region Implementation of INavigationAware
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Appear runs only on a new navigation, not when the user comes back to this page from
            // another one.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                _vm.Appear();
            }
        }
        #endregion
    }
}
