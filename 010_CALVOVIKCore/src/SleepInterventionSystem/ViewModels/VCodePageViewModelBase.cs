/*
 * Shared view model for pages where the user enters a mobile number and a verification code.
 * RequestVCodeCommand is enabled only while MobilePhone passes the format check, which Prism
 * re-evaluates whenever MobilePhone changes. When run, the command re-checks through
 * CanRequestVCode, sends the code through WebAPIHelper.SendVCode and reports the result through
 * notifyService, which subclasses also receive.
 */
using SelreLix.Core.Services;
using Prism.Commands;
using Prism.Navigation;
using SleepInterventionSystem.Helpers;
using System.Windows.Input;

namespace SleepInterventionSystem.ViewModels
{
    public class VCodePageViewModelBase : ViewModelBase
    {
        private string mobilePhone;
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { SetProperty(ref mobilePhone, value); }
        }

        private string vCode;
        public string VCode
        {
            get { return vCode; }
            set { SetProperty(ref vCode, value); }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no change notification, unlike MobilePhone and
        /// VCode.
        /// </summary>
        public bool IsInvalidMobilePhone { get; set; }

        protected INotifyService notifyService;

        public ICommand RequestVCodeCommand { get; }

        public VCodePageViewModelBase(INavigationService navigationService, INotifyService notifyService)
            : base(navigationService)
        {
            this.notifyService = notifyService;
            RequestVCodeCommand = new DelegateCommand(async () =>
            {
                if (!CanRequestVCode())
                    return;
                var resp = await WebAPIHelper.SendVCode(MobilePhone);
                // A non-empty Message is treated as failure and appended to the notice; a null or
                // empty one counts as sent.
                if (!string.IsNullOrEmpty(resp.Message))
                    notifyService.Long($"短信验证码获取失败。{resp.Message}");
                else
                    notifyService.Short("短信验证码已发送。");
            }, () => ValidationHelper.CheckMobilePhone(MobilePhone))
            .ObservesProperty(() => MobilePhone);
        }

        /// <summary>
        /// The command body calls this, so it may show messages. It first rejects the number
        /// already bound to the signed-in user, then checks the format, and returns true only when
        /// both pass.
        /// </summary>
        public bool CanRequestVCode()
        {
            if (Settings.Instance.User != null && MobilePhone == Settings.Instance.User.MobilePhone)
            {
                notifyService.Long("该手机号码已绑定当前账户，无需重新绑定。");
                return false;
            }
            if (!ValidationHelper.CheckMobilePhone(MobilePhone))
            {
                notifyService.Long("请输入正确的手机号码。");
                return false;
            }
            return true;
        }
    }
}
