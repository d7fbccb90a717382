/*
 * Starts the app: OnInitialized resolves the log and screen services, stores font sizes scaled to
 * the screen height as app resources, sets up the picker resources and the WeChat helper, loads
 * settings, and then opens either the three-tab main page or the login page depending on whether a
 * user is saved. After that it initializes the database and, on a worker thread, uploads mattress
 * reports and checks for device updates. RegisterTypes, which Prism runs before OnInitialized,
 * maps each page to its view model by type name for navigation. The lifecycle hooks turn
 * SleepPeriodCircle updates off while the app is asleep and back on when it returns.
 */
using SelreLix.Core.Services;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.ViewModels;
using MindReadingBand.Data;
using SleepInterventionSystem.Views;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using SQLite;
using System;
using System.Resources;
using MindReadingBand;
using SleepInterventionSystem.Models;
using WeChat.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using Syncfusion.SfPicker.XForms;
using SleepInterventionSystem.Controls;
using Newtonsoft.Json;

namespace SleepInterventionSystem
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Static so pages and controls can reach the services without the container; both are null
        /// until OnInitialized assigns them.
        /// </summary>
        public static SelreLix.Xamarin.Device.IScreenService ScreenService;
        public static ILogService LogService;

        public const bool CanResume = false;

        public const string DefaultMainPageUri = "MainPrismTabbedPage?createTab=InterventionPage&createTab=HistoryPage&createTab=UserPage";

        public const bool IsBeta = false;

        /// <summary>
        /// Stays false until OnInitialized copies the VersionTracking flag into it.
        /// </summary>
        public static bool IsFirstLaunchEver = false;

        public static int screenWidth;

        /// <summary>
        /// Must hold the real screen height before OnInitialized runs, because the font sizes are
        /// computed from it only once; at 0, every scaled font size would be 0.
        /// </summary>
        public static int screenHeight;

        public static bool CanPressBackButton { get; set; } = true;

        public static bool ExportData { get; set; } = false;


        /// <summary>
        /// Passes a null platform initializer, so only the container registrations in RegisterTypes
        /// apply.
        /// </summary>
        public App() : this(null) { }
        public App(IPlatformInitializer initializer) : base(initializer) { }

        protected override async void OnInitialized()
        {
            #region Initialize
            LogService = DependencyService.Get<ILogService>();

            ScreenService = DependencyService.Get<SelreLix.Xamarin.Device.IScreenService>();

            ScreenService.DesignWidth = 1080;

            // ResourceDictionary.Add throws on a key that already exists, so this block must run
            // only once per App instance.
            Resources.Add("ss", ScreenService);
            // Smaller divisors give larger fonts; for screenHeight 1920 the sizes are about 20.9,
            // 26.1, 39.1, 52.2 and 78.4.
            Resources.Add("FontSizeMicro", screenHeight / 92d);
            Resources.Add("FontSizeSmall", screenHeight / 73.6d);
            Resources.Add("FontSizeMiddle", screenHeight / 49.1d);
            Resources.Add("FontSizeLarge", screenHeight / 36.8d);
            Resources.Add("FontSizeTitle", screenHeight / 24.5);
            Resources.Add("FontSizeMiddleLabel", Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            Resources.Add("PrimaryColor", Color.FromRgb(33, 150, 243));


            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY");
            
            PickerResourceManager.Manager = new ResourceManager("CALVOVIK.Core.Resources.Syncfusion.SfPicker.XForms", Application.Current.GetType().Assembly);


            InitializeComponent();

            // The container is already built here because Prism calls RegisterTypes before
            // OnInitialized.
            var weChatHelper = Container.Resolve<IWeChatHelper>();
            // Platforms other than Android and iOS skip helper initialization entirely.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    weChatHelper.Initialize("WECHAT_APP_ID", string.Empty);
                    break;
                // iOS is the only platform that gets a non-empty second argument.
                case Device.iOS:
                    weChatHelper.Initialize("WECHAT_APP_ID", "https://www.app.example/");
                    break;
            }

            ThemeHelper.Initialize();

            VersionTracking.Track();

            // Read after Track so the value reflects this launch.
            IsFirstLaunchEver = VersionTracking.IsFirstLaunchEver;

            // Must run before the Settings.Instance.User check below.
            Settings.Instance.Initialize();

            #endregion


            // Start application
            #region 启动方式调用
            if (Settings.Instance.User != null)
            {
                await NavigationService.NavigateAsync($"{nameof(MainNavigationPage)}/{DefaultMainPageUri}");

                // Runs after navigation completes, so the main page appears before the server
                // login finishes, and login is skipped when no UUID is stored.
                if (!string.IsNullOrEmpty(Settings.Instance.UUID))
                {
                    await WebAPIHelper.LoginAsync(Settings.Instance.UUID);
                }
            }
            else
            {
                Settings.Instance.Logout();

                await NavigationService.NavigateAsync($"{nameof(MainNavigationPage)}/{nameof(LoginPage)}");
            }

            // Awaited, so the background work below starts only after the database is ready.
            await DbContext.Instance.Initialize();

            #endregion
            // Task.Run keeps the network work off the UI thread; the awaits inside make the report
            // upload finish before the update check starts.
            await Task.Run(async () =>
            {
               await WebAPIHelper.InsertMattressReports();
               await Settings.Instance.CheckDeviceUpdateAsync();
            });
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            #region MainNavigationPage

            containerRegistry.RegisterForNavigation<MainNavigationPage, MainNavigationPageViewModel>();

            #endregion


            #region MainPrismTabbedPage

            containerRegistry.RegisterForNavigation<MainPrismTabbedPage, MainPrismTabbedPageViewModel>();

            containerRegistry.RegisterForNavigation<HistoryPage, HistoryPageViewModel>();
            containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            containerRegistry.RegisterForNavigation<UserPage, UserPageViewModel>();
            containerRegistry.RegisterForNavigation<InterventionPage, InterventionPageViewModel>();

            #endregion


            #region Service

            containerRegistry.RegisterForNavigation<FAQPage, FAQPageViewModel>();
            containerRegistry.RegisterForNavigation<ServiceListPage, ServiceListPageViewModel>();
            containerRegistry.RegisterForNavigation<PayOrderPage, PayOrderPageViewModel>();
            containerRegistry.RegisterForNavigation<QuestionInfoPage, QuestionInfoPageViewModel>();

            #endregion
            

            #region User

            containerRegistry.RegisterForNavigation<EditUserInfoPage, EditUserInfoPageViewModel>();
            // Registered without a view model, so no view model type is paired with this page.
            containerRegistry.RegisterForNavigation<QRCodePage>();
            containerRegistry.RegisterForNavigation<BindMobilePhonePage, BindMobilePhonePageViewModel>();
            containerRegistry.RegisterForNavigation<CouponPage, CouponPageViewModel>();
            containerRegistry.RegisterForNavigation<UpdateUserInfoPage, UpdateUserInfoPageViewModel>();
            containerRegistry.RegisterForNavigation<RegisterMobilePhonePage, RegisterMobilePhonePageViewModel>();
            containerRegistry.RegisterForNavigation<DeviceListPage, DeviceListPageViewModel>();
            containerRegistry.RegisterForNavigation<AutoSleepSettingsPage, AutoSleepSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<AnimationPage, AnimationPageViewModel>();
            containerRegistry.RegisterForNavigation<FeedbackPage, FeedbackPageViewModel>();

            containerRegistry.RegisterForNavigation<ManualSleepSettingsPage, ManualSleepSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<ChooseSleepTypePage, ChooseSleepTypePageViewModel>();
            containerRegistry.RegisterForNavigation<WebViewPage, WebViewPageViewModel>();
            // Fully qualified because these types live in another namespace; their navigation key
            // is still the bare class name.
            containerRegistry.RegisterForNavigation<CALVOVIK.Core.Views.StudyModeSettingsPage, CALVOVIK.Core.ViewModels.StudyModeSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<AboutPage, AboutPageViewModel>();

            #endregion
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            // Stops circle updates while the app is in the background; OnStart and OnResume turn
            // them back on.
            SleepPeriodCircle.CanUpdate = false;
        }

        protected override void OnStart()
        {
            base.OnStart();

            SleepPeriodCircle.CanUpdate = true;
        }

        protected override void OnResume()
        {
            base.OnResume();

            SleepPeriodCircle.CanUpdate = true;

            // The null-conditional skips audio resume when no SleepControl has been set on
            // InterventionPage.
            InterventionPage.SleepControl?.ResumePlayAudio();
        }
    }
}
