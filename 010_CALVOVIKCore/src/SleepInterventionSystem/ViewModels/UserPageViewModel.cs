/*
 * View model for a user account page: it holds the signed-in user and exposes commands that open
 * other pages, log out, switch the theme and share a WeChat mini program. User is copied from the
 * shared Helpers.Settings.Instance.User at construction and again each time the page becomes
 * active, and a null User means nobody is signed in. Several commands send a signed-out user to
 * LoginPage instead of their target page. Logout and the device list both read the static
 * InterventionPage.SleepControl and stop a started session before going on.
 */
using System;
using System.Windows.Input;
using Prism.Navigation;
using Prism.Services;
using SelreLix.Core.Services;
using Xamarin.Forms;
using WeChat.Core;
using WeChat.Core.Enums;
using WeChat.Core.Event;
using WeChat.Core.Req;
using WeChat.Core.Resp;
using SleepInterventionSystem.Enums;
using System.Reflection;
using System.IO;
using SleepInterventionSystem.Views;

namespace SleepInterventionSystem.ViewModels
{
    public class UserPageViewModel : ActiveAwareViewModelBase
    {
        private string _description;

        private IPageDialogService _pageDialogService;
        private INotifyService _notify;
        /// <summary>
        /// Backing field for User, kept as a snapshot of the stored settings user rather than read
        /// live.
        /// </summary>
        private Models.UserModel _user;

        private IWeChatHelper _weChatHelper;

        public string Description
		{
			get { return _description; }
			set { SetProperty(ref _description, value); }
		}

        public ICommand LoginCommand { get; }
        public ICommand LogoutCommand { get; }

        public ICommand DeviceListCommand { get; }
        public ICommand VIPCommand { get; }
        public ICommand XJCommand { get; }
        public ICommand FAQCommand { get; }

        public ICommand GetCouponsCommand { get; }

        public ICommand AnimationCommand { get; }

        public ICommand AboutCommand { get; }

        public ICommand ShareMiniprogramCommand { get; }

        public Models.UserModel User
        {
            get => _user;
            set => SetProperty(ref _user, value);
        }

        public UserPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService, INotifyService notify,
            IWeChatHelper weChatHelper)
			: base(navigationService)
		{
			Title = "我  的";

            _pageDialogService = pageDialogService;
            _notify = notify;
            _weChatHelper = weChatHelper;

            // The handler attached here has an empty body, so send responses from WeChat cause no
            // action on this page.
            _weChatHelper.MessageSentToWX +=
                _weChatHelper_MessageSentToWX;

            // First snapshot of the stored user; RaiseIsActiveChanged refreshes it later.
            User = Helpers.Settings.Instance.User;

            // Sends a signed-out user to LoginPage and a signed-in one to EditUserInfoPage;
            // AllowNavigation from the base class decides whether the command can run.
            LoginCommand = new Command(async () =>
                {
                    if (User == null)
                    {
                        await NavigateAsync("LoginPage");
                    }
                    else
                    {
                        await NavigateAsync("EditUserInfoPage");
                    }
                }, AllowNavigation);
            LogoutCommand = new Command(async () =>
                {
                    string msg = string.Empty;
                    // A started sleep session changes the prompt so the user is told that logging
                    // out will also end it.
                    if (InterventionPage.SleepControl != null &&
                        InterventionPage.SleepControl.Status == ProcessStatus.IsStarted)
                    {
                        msg = $"是否要结束{Helpers.StringHelper.GetProjectString()}并退出当前账号?";
                    }
                    else
                    {
                        msg = $"是否要退出当前账号?";
                    }
                    var confirmed = await _pageDialogService.DisplayAlertAsync("提示", msg,
                            "退出", "取消");
                    if (confirmed)
                    {
                        // The status is checked again after the awaited dialog instead of reusing
                        // the first check, so Stop is called only if the session is still started
                        // when the user confirms.
                        if (InterventionPage.SleepControl != null &&
                            InterventionPage.SleepControl.Status == ProcessStatus.IsStarted)
                        {
                            await InterventionPage.SleepControl.Stop();
                        }
                        // The stored login is cleared first, then User is set to null so bound
                        // views switch to the signed-out state.
                        Helpers.Settings.Instance.Logout();

                        User = null;
                    }
                });
            // Unlike the other navigation commands, this one takes a parameter and uses
            // AllowNavigationWithArg, and its body runs on the main thread inside RunTask.
            DeviceListCommand = new Command(async (obj) =>
                {
                    await RunTask(Device.InvokeOnMainThreadAsync(async () =>
                        {
                            if (InterventionPage.SleepControl != null &&
                                InterventionPage.SleepControl.Status == ProcessStatus.IsStarted)
                            {
                                var confirmed = await _pageDialogService.DisplayAlertAsync("提示", $"是否要结束{Helpers.StringHelper.GetProjectString()}",
                                    "确定", "取消");

                                // Cancelling leaves the session running and skips navigation
                                // entirely.
                                if (!confirmed)
                                    return;

                                await InterventionPage.SleepControl?.Stop();
                            }

                            if (User == null)
                            {
                                await NavigationService.NavigateAsync("LoginPage");
                            }
                            else
                            {
                                await NavigationService.NavigateAsync("DeviceListPage");
                            }
                        }), true, true);
                }, AllowNavigationWithArg);
            VIPCommand = new Command(async () =>
                {
                    // On iOS the command does nothing, so ServiceListPage is only reached on other
                    // platforms.
                    if (Device.RuntimePlatform == "iOS")
                        return;

                    await NavigateAsync("ServiceListPage");
                }, AllowNavigation);
            XJCommand = new Command(async () =>
                {
                    if (User == null)
                    {
                        await NavigateAsync("LoginPage");
                    }
                    else
                    {
                        await NavigateAsync("QuestionInfoPage");
                    }
                }, AllowNavigation);
            FAQCommand = new Command(async () =>
                {
                    await NavigateAsync("FAQPage");
                }, AllowNavigation);
            GetCouponsCommand = new Command(async () =>
                {
                    if (User == null)
                    {
                        await NavigateAsync("LoginPage");
                    }
                    else
                    {
                        await NavigateAsync("CouponPage");
                    }
                }, AllowNavigation);
            AnimationCommand = new Command(() =>
                {
                    // The comparison is lowercased, so "Light" or "LIGHT" switches to Dark, while
                    // any other value, including "Dark", switches to Light.
                    if (Helpers.ThemeHelper.CurrentTheme.ToLower() == "light")
                    {
                        Helpers.ThemeHelper.ChangeTheme("Dark");
                    }
                    else
                    {
                        Helpers.ThemeHelper.ChangeTheme("Light");
                    }
                });
            AboutCommand = new Command(async () =>
                {
                    await NavigateAsync("AboutPage");   
                }, AllowNavigation);
            ShareMiniprogramCommand = new Command(async () =>
                {
                    // Sign-in is judged here by the stored UUID rather than by User.
                    if (string.IsNullOrEmpty(Helpers.Settings.Instance.UUID))
                    {
                        await NavigateAsync("LoginPage");
                        // The notice is shown after the navigation to LoginPage has been awaited.
                        _notify.Long("请先登录再分享e关怀");
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(User.QRCode))
                        {
                            // Without a QR code nothing is shared on this tap: the user is
                            // notified and the code is requested, so sharing needs another tap
                            // once it has arrived.
                            _notify.Long("获取不到用户信息，请稍后再试");
                            await Helpers.WebAPIHelper.GetUserQRCode();
                        }
                        else
                        {
                            // The embedded PNG is read into a byte array and passed to the share
                            // call as its image.
                            var assembly = typeof(App).GetTypeInfo().Assembly;
                            byte[] image;
                            using (Stream stream = assembly.GetManifestResourceStream(
                                "SleepInterventionSystem.Assets.ic_subscibe.png"))
                            {
                                image = new byte[stream.Length];
                                stream.Read(image, 0, image.Length);
                            }

                            // The page path carries the user's QR code and name as query values,
                            // and the same sentence is passed as both text arguments.
                            _weChatHelper.ShareMiniProgram("http://www.vendor.example",
                                MiniprogramType.Release,
                                "YOUR_MINIPROGRAM_ID",
                                $"/pages/home/home?code={User.QRCode}&name={User.Name}",
                                $"想了解{User.Name}的睡眠情况吗？点击查看",
                                $"想了解{User.Name}的睡眠情况吗？点击查看",
                                image);
                        }
                    }
                }, AllowNavigation);
        }

        private void _weChatHelper_MessageSentToWX(
            object sender, WeChatResponseEventArgs<SendMessageToWXResp> e)
        {
        }

        /// <summary>
        /// Each time the page becomes active, User is copied again from Settings, so a login,
        /// logout or profile change saved there shows up before base.RaiseIsActiveChanged runs.
        /// </summary>
        protected override void RaiseIsActiveChanged()
        {
            if(IsActive)
            {
                User = Helpers.Settings.Instance.User;
            }

            base.RaiseIsActiveChanged();
        }
    }
}
