/*
 * Hosts the Xamarin.Forms app in one portrait activity, which can also be opened by a VIEW link
 * carrying a uuid query parameter. OnCreate initializes the plugins and Forms, records the screen
 * size in dp and loads the shared App with AndroidInitializer. It then tries an automatic login
 * from the link and requests any missing permissions. A ScreenListener switches BLE scanning to
 * low latency on unlock and to low power on lock. OnDestroy undoes the exception subscription and
 * the listener wiring made in OnCreate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Acr.UserDialogs;
using Com.Yanzhenjie.Sofia;
using KeepLiveBinding.Services;
using SelreLix.Core;
using SelreLix.Core.Services;
using SelreLix.Droid;
using SelreLix.Droid.Controls;
using SelreLix.Droid.Device;
using SelreLix.Xamarin.Controls;
using Plugin.BLE;
using Prism;
using Prism.Ioc;
using SleepInterventionSystem.Helpers;

namespace CALVOVIK.Droid
{
    /// <summary>
    /// Because size and orientation changes are declared as handled, rotation does not recreate the
    /// activity and rerun OnCreate's one-time setup.
    /// </summary>
    [Activity(Label = "e睡眠", Icon = "@drawable/ic_launcher", Theme = "@style/MainTheme", MainLauncher = false,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTask)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "sleep", DataHost = "sleepapp.example", DataPathPrefix = "/openwith")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected IBar _bar;
        // Every Resources access goes through the DisabledDisplayDpiChange extension, so the
        // display metrics read in OnCreate come from that wrapped object.
        public override global::Android.Content.Res.Resources Resources => base.Resources.DisabledDisplayDpiChange();

        // Set at the start of OnCreate and never cleared; AppUpdateService uses it as the context
        // for its download manager.
        public static Activity Instance { get; private set; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            MainActivity.Instance = this;
            //修改TabLayout顶部的Toolbar
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            // The tab and toolbar layouts are assigned above because the Forms AppCompat activity
            // reads them during base.OnCreate.
            base.OnCreate(bundle);
            Rg.Plugins.Popup.Popup.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            // This must run before LoadApplication, because AndroidInitializer reads
            // CrossCurrentActivity.Current.Activity.Application while registering the keep-alive
            // service.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);
            var width = Resources.DisplayMetrics.WidthPixels;
            var den = Resources.DisplayMetrics.Density;
            // Converts pixels to density-independent units. For example, 1080 px at density 3
            // gives (1080 - 0.5) / 3 = 359.83, which the int cast truncates to 359.
            SleepInterventionSystem.App.screenWidth = (int)((width - 0.5f) / den);
            SleepInterventionSystem.App.screenHeight = (int)((Resources.DisplayMetrics.HeightPixels - 0.5f) / den);
            Resources.Configuration.FontScale = 1f;
            UserDialogs.Init(this);
            Com.Talrenor.Agent.BuglyAgentHelper.Init(this);
            // Any sender of "CatchException" with an Exception payload has it wrapped as a Java
            // Throwable and posted to the crash-reporting agent.
            MessagingCenter.Subscribe<object, Exception>(this, "CatchException", (sender, e) => Com.Talrenor.Agent.BuglyAgentHelper.PostCatchedException(Java.Lang.Throwable.FromException(e)));
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("zh-CN");
            // LoadApplication comes after all plugin and Forms setup and before InitDataFromWeb,
            // because a successful login resolves the navigation service from the container that
            // App builds.
            LoadApplication(new SleepInterventionSystem.App(new AndroidInitializer()));
            // InitDataFromWeb is async void, so OnCreate moves on to the permission checks and
            // listener setup without waiting for the login.
            InitDataFromWeb();
            CheckAppPermissions();

            string manufacturerName = Xamarin.Essentials.DeviceInfo.Manufacturer.ToLower();
            int majorVersion = Xamarin.Essentials.DeviceInfo.Version.Major;
            int minorVersion = Xamarin.Essentials.DeviceInfo.Version.Minor;

            // The manufacturer is lower-cased so any casing matches; the flag is set only when the
            // reported version is exactly 5.1.
            if (manufacturerName.Contains("huawei") && majorVersion == 5 && minorVersion == 1)//Android 5.1 版本
            {
                // The cast reaches the flag on the concrete type; since the service was registered
                // as an instance, the flag lands on that one shared object.
                var keepService = PrismApplicationBase.Current.Container.Resolve<IKeepLiveService>() as KeepLiveService_Droid;
                keepService.IsHuaWeiWithAndroidLevel22 = true;
            }

            listener = new ScreenListener(this);
            listener.Register();
            listener.ScreenLocked += Listener_ScreenLocked;
            listener.ScreenUnlock += Listener_ScreenUnlock;
        }

        private void Listener_ScreenUnlock(object sender, EventArgs e)
        {
            CrossBluetoothLE.Current.Adapter.ScanMode = Plugin.BLE.Abstractions.Contracts.ScanMode.LowLatency;
        }

        private void Listener_ScreenLocked(object sender, EventArgs e)
        {
            CrossBluetoothLE.Current.Adapter.ScanMode = Plugin.BLE.Abstractions.Contracts.ScanMode.LowPower;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwards the results to Xamarin.Essentials first, so its pending permission requests
            // complete, then to the base activity.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        async void InitDataFromWeb()
        {
            var uri = this.Intent.Data;
            // Only VIEW intents are handled. A VIEW intent without data shows a toast. Otherwise
            // Settings.UUID is overwritten with the query value, which is null when the link has
            // no uuid, and a login runs only if that value is non-empty and no user is stored.
            if (Intent.ActionView.Equals(this.Intent.Action))
            {
                if (uri != null)
                {
                    Settings.Instance.UUID = uri.GetQueryParameter("uuid");
                    if (!string.IsNullOrEmpty(Settings.Instance.UUID) && Settings.Instance.User == null)
                    {
                        await Login(Settings.Instance.UUID);
                    }
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, "uri is null", ToastLength.Long).Show();
                }
            }
        }

        protected async Task Login(string uuid)
        {
            // A non-empty Message means failure and is shown in a toast. A null or empty Message
            // counts as success, and the leading slash makes Prism reset the stack to
            // MainNavigationPage with the default main page.
            var ret = await WebAPIHelper.LoginAsync(uuid);
            if (!string.IsNullOrEmpty(ret.Message))
            {
                Toast.MakeText(global::Android.App.Application.Context, "自动登录失败。" + ret.Message, ToastLength.Long).Show();
            }
            else
            {
                // 自动登录成功：如已登录用户启动，进入主页面
                await PrismApplicationBase.Current.Container.Resolve<Prism.Navigation.INavigationService>().NavigateAsync($"/MainNavigationPage/{SleepInterventionSystem.App.DefaultMainPageUri}");
            }
        }

        void CheckAppPermissions()
        {
            // All missing permissions are collected so they go out in one request with code 1;
            // nothing is requested when the list is empty.
            List<string> permissionsToRequest = new List<string>();
            if (PackageManager.CheckPermission(Manifest.Permission.Internet, PackageName) != Permission.Granted)
            {
                permissionsToRequest.Add(Manifest.Permission.Internet);
            }
            // Storage permissions are checked only from API 23; if either is missing, both are
            // requested together.
            if (global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (PackageManager.CheckPermission(Manifest.Permission.ReadExternalStorage, PackageName) != Permission.Granted ||
                    PackageManager.CheckPermission(Manifest.Permission.WriteExternalStorage, PackageName) != Permission.Granted)
                {
                    permissionsToRequest.Add(Manifest.Permission.ReadExternalStorage);
                    permissionsToRequest.Add(Manifest.Permission.WriteExternalStorage);
                }
            }
            // Both Bluetooth permissions are added only when neither of them is granted.
            if ((PackageManager.CheckPermission(Manifest.Permission.Bluetooth, PackageName) != Permission.Granted &&
                PackageManager.CheckPermission(Manifest.Permission.BluetoothAdmin, PackageName) != Permission.Granted))
            {
                permissionsToRequest.Add(Manifest.Permission.Bluetooth);
                permissionsToRequest.Add(Manifest.Permission.BluetoothAdmin);
            }
            if (permissionsToRequest.Count > 0)
                RequestPermissions(permissionsToRequest.ToArray(), 1);
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Request codes 10000 through 11000 inclusive are treated as file-chooser results and
            // relayed as "ChooseFile" with code, result and data bundled; other codes only reach
            // the base handler.
            if (requestCode >= 10000 && requestCode <= 11000)
            {
                MessagingCenter.Send<Activity, ActivityResult>(this, "ChooseFile", new ActivityResult() { RequestCode = requestCode, ResultCode = resultCode, Data = data });
            }
        }

        // ScreenListener 是一个自定义的屏幕开关监听器
        ScreenListener listener;

        protected override void OnDestroy()
        {
            // 防止 Activity 的内存泄露
            base.OnDestroy();
            // The listener is unregistered, detached and nulled, so this cleanup block runs at
            // most once per listener.
            MessagingCenter.Unsubscribe<object, Exception>(this, "CatchException");
            if (listener != null)
            {
                listener.Unregister();
                listener.ScreenLocked -= Listener_ScreenLocked;
                listener.ScreenUnlock -= Listener_ScreenUnlock;
                listener = null;
            }
        }
    }
}
