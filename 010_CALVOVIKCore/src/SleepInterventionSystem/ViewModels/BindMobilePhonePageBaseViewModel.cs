using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using SelreLix.Core.Services;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 绑定手机号页面基类：验证码绑定；号码已属于其他账户时可合并账户。
    /// </summary>
    public class BindMobilePhonePageBaseViewModel : VCodePageViewModelBase
    {
        protected IPageDialogService pageDialogService;

        protected IUserDialogs userDialogs;

        public ICommand BindMobilePhoneCommand { get; }

        // 已合并到手机号码所属的账户（当前账户已是该账户）
        bool accountMerged;

        public BindMobilePhonePageBaseViewModel(INavigationService navigationService, INotifyService notifyService,
            IPageDialogService pageDialogService, IUserDialogs userDialogs) : base(navigationService, notifyService)
        {
            this.pageDialogService = pageDialogService;
            this.userDialogs = userDialogs;
            BindMobilePhoneCommand = new DelegateCommand(async () => await RunTask(BindMobilePhone()), AllowNavigation)
                .ObservesProperty(() => CanNavigate);
        }

        async Task BindMobilePhone()
        {
            if (!ValidationHelper.CheckMobilePhone(MobilePhone))
            {
                notifyService.Long("请输入正确的手机号码。");
                return;
            }
            if (string.IsNullOrEmpty(VCode))
            {
                notifyService.Long("请输入验证码。");
                return;
            }
            userDialogs.ShowLoading("绑定中");
            var resp = await WebAPIHelper.BindMobilePhone(Settings.Instance.UUID, MobilePhone, VCode);
            userDialogs.HideLoading();
            if (resp.Code == WebAPIHelper.EXIST_MOBILE_PHONE && resp.Response is BindMobilePhoneResp exist)
            {
                if (!await pageDialogService.DisplayAlertAsync("提示", "该手机号码已绑定其他账户，是否合并到该账户？", "合并", "取消"))
                    return;
                userDialogs.ShowLoading("合并账户中");
                resp = await WebAPIHelper.MergeAccount(exist.exist_uuid, Settings.Instance.UUID);
                if (string.IsNullOrEmpty(resp.Message))
                {
                    accountMerged = true;
                    resp = await WebAPIHelper.LoginAsync(exist.exist_uuid);
                }
                userDialogs.HideLoading();
            }
            if (!string.IsNullOrEmpty(resp.Message))
            {
                notifyService.Long($"绑定手机号码失败。{resp.Message}");
                return;
            }
            notifyService.Short("绑定手机号码成功。");
            await BindMobilePhoneSucceed();
        }

        /// <summary>
        /// 绑定成功后的操作，默认返回上一页；合并账户后上一页显示的是原账户，进入主页面。
        /// </summary>
        protected virtual async Task BindMobilePhoneSucceed()
        {
            if (accountMerged)
                await NavigationService.NavigateAndPopupAllAsync(App.DefaultMainPageUri);
            else
                await NavigationService.GoBackAsync();
        }
    }
}
