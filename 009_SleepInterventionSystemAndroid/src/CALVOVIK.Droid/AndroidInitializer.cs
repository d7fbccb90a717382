/*
 * Hands the Android implementations of the shared services to the Prism container when the shared
 * App is built with this initializer. Shared code can then resolve the file, notification, screen,
 * download, dialog, keep-alive, Bluetooth and wave-calculation interfaces to platform classes.
 * Most are registered as types, so the container creates them on resolve. The WeChat helper,
 * dialogs and keep-alive service are fixed instances created here.
 */
using Acr.UserDialogs;
using CALVOVIK.Droid;
using KeepLiveBinding.Services;
using SelreLix.Core;
using SelreLix.Core.Net;
using SelreLix.Core.Services;
using SelreLix.Droid.Device;
using SelreLix.Droid.IO.File;
using SelreLix.Droid.Net;
using SelreLix.Droid.Services;
using SelreLix.Xamarin.Device;
using BRARENEX.Android.WaveCalculatorPlugin;
using BRARENEX.Standard.WaveCalculatorPlugin;
using Plugin.CurrentActivity;
using Prism;
using Prism.Ioc;
using WeChat.Android;
using WeChat.Core;
using Xamarin.Forms;
using SelreLix.Core.IO.File;
using IFileService = SelreLix.Core.IO.File.IFileService;

namespace CALVOVIK.Droid
{
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<IWeChatHelper>(WeChatHelper.GetInstance());
            containerRegistry.Register<IFileService, FileService>();
            containerRegistry.Register<INotifyService, NotifyService>();
            containerRegistry.Register<IScreenService, ScreenService>();
            containerRegistry.Register<IDownloadService, SelreLix.Droid.Net.DownloadService>();
            // The file service is also registered with Xamarin.Forms DependencyService, so code
            // that calls DependencyService.Get instead of the container finds the same
            // implementation type.
            DependencyService.Register<IFileService, FileService>();
            //注册UserDialogs
            containerRegistry.RegisterInstance<IUserDialogs>(UserDialogs.Instance);
            // This reads the current activity's Application, so CrossCurrentActivity must already
            // be initialized; MainActivity.OnCreate does that before LoadApplication. MainActivity
            // later resolves this single instance to set a device flag on it.
            containerRegistry.RegisterInstance<IKeepLiveService>(new KeepLiveService_Droid()
            {
                Application = CrossCurrentActivity.Current.Activity.Application,
                Title = "知心宝",
                Content = "运行中",
                Icon = Resource.Drawable.ic_launcher
            });
            containerRegistry.Register<SelreLix.Core.Services.IBluetoothService, SelreLix.Droid.Services.BluetoothService>();
            containerRegistry.Register<IWaveCalculator, WaveCalculator>();
        }
    }
}
