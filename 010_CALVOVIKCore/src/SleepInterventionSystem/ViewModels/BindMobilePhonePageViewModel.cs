using Acr.UserDialogs;
using Prism.Navigation;
using Prism.Services;
using SelreLix.Core.Services;

namespace SleepInterventionSystem.ViewModels
{
    /// <summary>
    /// 绑定（更换）手机号码
    /// </summary>
    public class BindMobilePhonePageViewModel : BindMobilePhonePageBaseViewModel
    {
        public BindMobilePhonePageViewModel(INavigationService navigationService, INotifyService notifyService,
            IPageDialogService pageDialogService, IUserDialogs userDialogs)
            : base(navigationService, notifyService, pageDialogService, userDialogs)
        {
            Title = "绑定手机号码";
        }
    }
}
