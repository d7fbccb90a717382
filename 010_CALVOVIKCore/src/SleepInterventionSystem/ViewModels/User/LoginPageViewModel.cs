/*
 * Drives the login page, where a mobile number with a password or verification code, or a WeChat
 * authorization, is sent to WebAPIHelper, and a success then goes to Login(), which routes by the
 * user stored in Settings.Instance.User. Each request raises the busy count with IncrementBusiness
 * and shows a loading dialog, and both are undone in finally blocks. WeChat login spans several
 * calls: WeChatLoginCommand opens WeChat and sets _loginWithWeChat, the AuthorizationResponsed
 * handler (attached only between OnNavigatedTo and OnNavigatedFrom) finishes the login, and
 * OnResume hides the spinner if the app resumes with no response.
 */
using System;
using System.Text;
using Acr.UserDialogs;
using SelreLix.Core.Services;
using Prism.Navigation;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Services;
using WeChat.Core.Resp;
using WeChat.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Windows.Input;
using Prism.Commands;

namespace SleepInterventionSystem.ViewModels
{
    public class LoginPageViewModel : VCodePageViewModelBase, Prism.AppModel.IApplicationLifecycleAware
    {
        /// <summary>
        /// Set when WeChat is opened for authorization; together with _returnFromWeChat it lets
        /// OnResume tell whether an authorization response has arrived since.
        /// </summary>
        private bool _loginWithWeChat = false;
        private bool _returnFromWeChat = false;
        private IWeChatHelper _weChatHelper = null;

        private INotifyService _notify = null;
        private string password;
        public string Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }

        private LoginType loginType;
        /// <summary>
        /// 登录方式，验证码或密码
        /// </summary>
        public LoginType LoginType
        {
            get => loginType;
            set { SetProperty(ref loginType, value); }
        }

        public IUserDialogs UserDialogs { get; }

        /// <summary>
        /// 登录
        /// </summary>
        public ICommand LoginCommand { get; }

        /// <summary>
        /// 通过验证码登录
        /// </summary>
        public ICommand VCodeLoginCommand { get; }

        /// <summary>
        /// 微信授权登录
        /// </summary>
        public ICommand WeChatLoginCommand { get; }

        /// <summary>
        /// 注册命令
        /// </summary>
        public ICommand RegisterCommand { get; }

        /// <summary>
        /// 返回的命令
        /// </summary>
        public ICommand GoBackCommand { get; }

        /// <summary>
        /// 更改登录类型
        /// </summary>
        public ICommand ChangeLoginTypeCommand { get; }

        /// <summary>
        /// 用户和隐私政策
        /// </summary>
        public ICommand ShowUserAgreementCommand { get; }

        public LoginPageViewModel(INavigationService navigationService
            , INotifyService notifyService
            , IUserDialogs userDialogs
            , IWeChatHelper weChatHelper
            )
            : base(navigationService, notifyService)
        {
            _notify = notifyService;
            UserDialogs = userDialogs;
            _weChatHelper = weChatHelper;

            // Starts in verification-code mode; ChangeLoginTypeCommand toggles between the two
            // modes.
            LoginType = LoginType.VCode;

            // Password login: the password is hashed before it is sent, and only a non-empty
            // resp.Message counts as a failure.
            LoginCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // Cleared for the whole request; VCodeLoginCommand's can-execute check reads
                    // CanNavigate, so code login is refused meanwhile.
                    CanNavigate = false;

                    IncrementBusiness();
                    UserDialogs.ShowLoading("登录中");

                    using (var md5 = MD5.Create())
                    {
                        // MD5 of the UTF-8 bytes, written below as lowercase hex with "x2" so each
                        // byte takes two characters, e.g. 0x0A becomes "0a", giving 32 characters
                        // in all.
                        var dataBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(Password));

                        var passwordMd5 = new StringBuilder();
                        foreach (var @byte in dataBytes)
                        {
                            passwordMd5.Append(@byte.ToString("x2"));
                        }

                        var resp = await WebAPIHelper.Login(MobilePhone, passwordMd5.ToString(), string.Empty);
                        // A null or empty Message is treated as success.
                        if (!string.IsNullOrEmpty(resp.Message))
                        {
                            _notify.Long($"登录失败。{resp.Message}");
                        }
                        else
                        {
                            await Login();
                        }
                    }
                }
                finally
                {
                    // Runs even if hashing or the request throws, so the spinner, CanNavigate and
                    // the busy count are restored on every exit.
                    UserDialogs.HideLoading();
                    CanNavigate = true;
                    DecrementBusiness();
                }

            }, () =>
            {
                // Enabled only for a valid mobile number and a non-empty password;
                // ObservesProperty re-evaluates this whenever either property changes.
                return ValidationHelper.CheckMobilePhone(MobilePhone)
                        && !string.IsNullOrEmpty(Password);
            })
            .ObservesProperty(() => MobilePhone)
            .ObservesProperty(() => Password);

            VCodeLoginCommand = new DelegateCommand(async () =>
            {
                // The busy count is raised here, outside the main-thread lambda, and lowered in
                // that lambda's finally block.
                IncrementBusiness();
                await RunTask(Device.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        UserDialogs.ShowLoading("登录中");

                        switch (LoginType)
                        {
                            // Password mode does nothing in this command; only the VCode case
                            // calls the server.
                            case LoginType.Password:
                                break;
                            case LoginType.VCode:
                                {
                                    // The platform, OS version, manufacturer and model are sent
                                    // along with the code.
                                    var resp = await WebAPIHelper.VCodeLogin(MobilePhone, VCode, DeviceInfo.Platform.ToString(), DeviceInfo.VersionString, DeviceInfo.Manufacturer, DeviceInfo.Model);
                                    if (!string.IsNullOrEmpty(resp.Message))
                                    {
                                        _notify.Long($"{resp.Message}");
                                        // Returning here still runs the finally block, so the
                                        // spinner is hidden and the busy count lowered.
                                        return;
                                    }

                                    await Login();
                                }
                                break;
                        }
                    }
                    finally
                    {
                        UserDialogs.HideLoading();
                        DecrementBusiness();
                    }
                }), true, true, null);
            }, () =>
            {
                // Besides a valid number and a non-empty code, CanNavigate must be true, which it
                // is not while a password login is running.
                return ValidationHelper.CheckMobilePhone(MobilePhone) && !string.IsNullOrEmpty(VCode) && CanNavigate;
            })
            .ObservesProperty(() => MobilePhone)
            .ObservesProperty(() => VCode);

            // Only opens WeChat for authorization; the login itself finishes in
            // WeChatHelper_AuthorizationResponsed.
            WeChatLoginCommand = new Command(() =>
            {
                var errMessage = string.Empty;
                try
                {
                    if (!_weChatHelper.IsWXAppInstalled)
                    {
                        errMessage = "请先安装微信";
                    }
                    else
                    {
                        _weChatHelper.RequestUserInfo();
                    }
                }
                catch (Exception ex)
                {
                    errMessage = $"打开微信失败。{ex.Message}";
                }

                // A missing WeChat app or an exception from RequestUserInfo ends here, before the
                // flags are set or the spinner is shown.
                if (!string.IsNullOrEmpty(errMessage))
                {
                    notifyService.Long(errMessage);
                    return;
                }

                // Marks an outstanding authorization with no response yet, which OnResume checks.
                _loginWithWeChat = true;
                _returnFromWeChat = false;

                // Not hidden in this command; the authorization handler or OnResume closes it.
                UserDialogs.ShowLoading("登录中", MaskType.Gradient);
            });

            // Pops this page; if the pop reports failure or throws, it navigates to the main
            // tabbed page with its three tabs instead.
            GoBackCommand = new Command(async () =>
            {
                await RunTask(Device.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        IncrementBusiness();
                        UserDialogs.ShowLoading();

                        var navigationResult = await navigationService.GoBackAsync();
                        if (!navigationResult.Success)
                        {
                            await navigationService.NavigateAsync($"MainPrismTabbedPage?createTab=InterventionPage&createTab=HistoryPage&createTab=UserPage", true);
                        }
                    }
                    catch (Exception ex)
                    {
                        await navigationService.NavigateAsync($"MainPrismTabbedPage?createTab=InterventionPage&createTab=HistoryPage&createTab=UserPage", true);
                    }
                    finally
                    {
                        UserDialogs.HideLoading();
                        DecrementBusiness();
                    }
                }), true, true, null);
            }, () => AllowNavigation());

            // Flips between password and code mode; any other value is left unchanged.
            ChangeLoginTypeCommand = new Command(() =>
            {
                switch (LoginType)
                {
                    case LoginType.Password:
                        LoginType = LoginType.VCode;
                        break;
                    case LoginType.VCode:
                        LoginType = LoginType.Password;
                        break;
                    default:
                        break;
                }
                // Both inputs are cleared on each switch, whatever the previous mode.
                VCode = string.Empty;
                Password = string.Empty;
            });

            ShowUserAgreementCommand = new Command(() =>
            {
                // WebViewPage receives the page title and the agreement address under the keys
                // "Title" and "Source".
                var navigationParameters = new NavigationParameters();
                navigationParameters.Add("Title", "知心宝用户协议和隐私政策");
                navigationParameters.Add("Source", WebAPIHelper.USER_AGREEMENT_URI);
                navigationService.NavigateAsync("WebViewPage", navigationParameters);
            });
        }

        /// <summary>
        /// Receives WeChat's authorization result: the flags are flipped to record that a response
        /// came back, errors other than a user cancel are shown, and the returned code is exchanged
        /// with the server for a login.
        /// </summary>
        async void WeChatHelper_AuthorizationResponsed(object sender, WeChatResponseEventArgs<AuthorizationResp> e)
        {
            _loginWithWeChat = false;
            _returnFromWeChat = true;

            // A non-empty Message marks a failed authorization; a user cancel closes the spinner
            // without a notice.
            if (!string.IsNullOrEmpty(e.Resp.Message))
            {
                // 判断不是用户取消
                if (e.Resp.ErrCode != ErrCode.ERR_USER_CANCEL)
                {
                    _notify.Long(e.Resp.Message);
                }
                UserDialogs.HideLoading();
                return;
            }

            // 判断登录状态
            var errMessage = string.Empty;

            // The code returned by WeChat is sent with the same device details as the code login.
            var resp = await WebAPIHelper.LoginAsync(e.Resp.Code, DeviceInfo.Platform.ToString(), DeviceInfo.VersionString,
                        DeviceInfo.Manufacturer, DeviceInfo.Model, string.Empty);

            // A null resp is handled like an empty message and counts as success.
            if (resp != null && !string.IsNullOrEmpty(resp.Message))
            {
                errMessage = resp.Message;
            }

            // The notice, navigation and hiding the spinner are posted to the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!string.IsNullOrEmpty(errMessage))
                {
                    _notify.Long($"登录失败。{errMessage}");
                }
                else
                {
                    await Login();

                    _notify.Short("登录成功");
                }

                UserDialogs.HideLoading();
            });
        }

        /// <summary>
        /// Routes after a successful login by the stored user: with no mobile phone it opens
        /// RegisterMobilePhonePage, with incomplete basic info UpdateUserInfoPage, otherwise
        /// DeviceListPage on the app's first launch or, on later launches, GoBackCommand closes the
        /// login page.
        /// </summary>
        async Task Login()
        {
            var user = Settings.Instance.User;
            if (string.IsNullOrEmpty(user.MobilePhone))
            {
                await NavigationService.NavigateAsync("RegisterMobilePhonePage");
                return;
            }

            if (!user.CheckBasicInfo())
            {
                await NavigationService.NavigateAsync("UpdateUserInfoPage");
                return;
            }

            if (App.IsFirstLaunchEver)
            {
                await NavigationService.NavigateAsync("DeviceListPage");
            }
            else
            {
                // Execute is called directly, so AllowNavigation, GoBackCommand's can-execute
                // check, is not consulted here.
                GoBackCommand.Execute(null);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Attached on each arrival and detached in OnNavigatedFrom, so the helper holds the
            // handler only while this page is shown.
            _weChatHelper.AuthorizationResponsed += WeChatHelper_AuthorizationResponsed;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            _weChatHelper.AuthorizationResponsed -= WeChatHelper_AuthorizationResponsed;
        }

        /// <summary>
        /// Resuming from WeChat lands here; after a one-second wait, which leaves time for the
        /// authorization event, a pending request with no response resets both flags and hides the
        /// spinner.
        /// </summary>
        public void OnResume()
        {
            Task.Run(async () =>
            {
                await Task.Delay(1000);
                // 从微信打开应用，没有进行任何操作。关闭转圈
                if (_loginWithWeChat && !_returnFromWeChat)
                {
                    _loginWithWeChat = false;
                    _returnFromWeChat = false;
                    UserDialogs.HideLoading();
                }
            });
        }

        public void OnSleep()
        {

        }
    }
}
