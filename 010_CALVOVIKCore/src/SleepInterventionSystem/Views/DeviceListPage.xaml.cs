/*
 * Builds a device-list page whose visuals follow device state. On the very first launch it adds a
 * title label and a skip/next button to the Root grid, and the button's text and style depend on
 * whether the sleep band has an EndPoint. If the binding context is a DeviceListPageViewModel, the
 * mattress tile image and upgrade badge are set from its MattressDS and then kept current through
 * that object's PropertyChanged event. ResetButton re-applies the button's text and style when the
 * mattress EndPoint changes and when the page is reached by back navigation.
 */
using System.ComponentModel;

using Xamarin.Forms;

using Prism.Navigation;

using SleepInterventionSystem.Helpers;

namespace SleepInterventionSystem.Views
{
    public partial class DeviceListPage : ContentPage, INavigationAware, INavigatedAware
    {
        /// <summary>
        /// Created only in the constructor's first-launch branch and null otherwise, so every later
        /// use sits behind the same App.IsFirstLaunchEver check.
        /// </summary>
        private Syncfusion.XForms.Buttons.SfButton btnSkip;

        public DeviceListPage()
        {
            InitializeComponent();

            if (App.IsFirstLaunchEver)
            {
                // In the first-launch flow the navigation bar is hidden and the added label serves
                // as the page title.
                NavigationPage.SetHasNavigationBar(this, false);

                Root.Children.Add(new Label
                {
                    Text = "设备绑定",
                    Style = (Style)App.Current.Resources["LabelStyle"],
                    FontSize = (double)App.Current.Resources["FontSizeLarge"],
                    TextColor = (Color)App.Current.Resources["TitleColor"],
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                });

                // A sleep band with a non-null EndPoint gets a filled "next" button; otherwise a
                // background-less link-style button is shown. Both bind Command to SkipCommand on
                // the page's binding context.
                if (Settings.Instance.SleepBandDeviceSettings.EndPoint != null)
                {
                    btnSkip = new Syncfusion.XForms.Buttons.SfButton()
                    {
                        Text = "下一步",
                        Style = (Style)App.Current.Resources["SfButtonStyle"],
                    };
                    btnSkip.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, new Binding("SkipCommand"));

                    // Puts the button in the last row of Root.
                    Grid.SetRow(btnSkip, Root.RowDefinitions.Count - 1);

                    Root.Children.Add(btnSkip);
                }
                else
                {
                    btnSkip = new Syncfusion.XForms.Buttons.SfButton()
                    {
                        Text = "不绑定设备 >>",
                        Style = (Style)App.Current.Resources["NoBackgroundSfButtonStyle"],
                    };
                    btnSkip.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, new Binding("SkipCommand"));

                    Grid.SetRow(btnSkip, Root.RowDefinitions.Count - 1);

                    Root.Children.Add(btnSkip);
                }
            }

            // This setup runs only if the binding context is already a DeviceListPageViewModel
            // when the constructor runs; otherwise the tile and badge are never initialized or
            // subscribed.
            var vm = this.BindingContext as ViewModels.DeviceListPageViewModel;
            if (vm != null)
            {
                RefreshDeviceSettingsBackground(backgroundMattress, vm.MattressDS);

                // The badge shows whenever the two versions differ, not only when the latest one
                // is newer.
                imageUpgradeMattress.IsVisible = vm.MattressDS.CurrentVersion != vm.MattressDS.LatestVersion;

                vm.MattressDS.PropertyChanged += MattressDS_PropertyChanged;
            }
        }

        /// <summary>
        /// Only EndPoint and version changes matter here; changes to any other property are
        /// ignored.
        /// </summary>
        private void MattressDS_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var ds = sender as DeviceSettings;
            if (ds != null)
            {
                if (e.PropertyName == nameof(DeviceSettings.EndPoint))
                {
                    RefreshDeviceSettingsBackground(backgroundMattress, ds);

                    ResetButton();
                }
                else if (e.PropertyName == nameof(DeviceSettings.CurrentVersion)
                    || e.PropertyName == nameof(DeviceSettings.LatestVersion))
                {
                    imageUpgradeMattress.IsVisible = ds.CurrentVersion != ds.LatestVersion;
                }
            }
        }

        private void RefreshDeviceSettingsBackground(Image image, DeviceSettings deviceSettings)
        {
            // For example, a DeviceType that prints as "Mattress" with an EndPoint set loads
            // "DeviceList_Button_Mattress_Bind", and with no EndPoint loads
            // "DeviceList_Button_Mattress_UnBind".
            image.Source = ImageSource.FromFile($"DeviceList_Button_{deviceSettings.DeviceType}_{(deviceSettings.EndPoint != null ? "Bind" : "UnBind")}");
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Forward arrivals rely on the constructor's setup; only a return by back navigation
            // re-reads the sleep band settings.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                ResetButton();
            }
        }

        private void ResetButton()
        {
            // This check matches the constructor's condition for creating btnSkip. The button
            // state comes from the sleep band's EndPoint, even when a mattress change triggers the
            // call.
            if (App.IsFirstLaunchEver)
            {
                if (Settings.Instance.SleepBandDeviceSettings.EndPoint != null)
                {
                    btnSkip.Text = "下一步";
                    btnSkip.Style = (Style)App.Current.Resources["SfButtonStyle"];
                }
                else
                {
                    btnSkip.Text = "不添加设备 >>";
                    btnSkip.Style = (Style)App.Current.Resources["NoBackgroundSfButtonStyle"];
                }
            }
        }
    }
}
