/*
 * Backs the help page: it shows a fixed web page, and its command opens the feedback page when
 * navigation is allowed. It also handles WeChat subscribe-message responses. When the user
 * confirms, it refreshes the token and then registers the help subscription with the server,
 * showing failures as an alert or a long toast. The handler is attached in the constructor,
 * detached when the page is left, and attached again on back navigation, so it is not attached
 * while another page is on top.
 */
using Prism.Navigation;
using Prism.Services;
using Acr.UserDialogs;
using SelreLix.Core.Services;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Views;
using System;
using System.Windows.Input;
using WeChat.Core;
using WeChat.Core.Resp;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    public class FAQPageViewModel : ViewModelBase
    {
        IWeChatHelper _weChatHelper;
        IPageDialogService _pageDialogService;
        INotifyService _notify;
        public FAQPageViewModel(IWeChatHelper weChatHelper, IPageDialogService pageDialogService, INotifyService notify, INavigationService navigationService) : base(navigationService)
        {
            Title = "帮助反馈";
            _weChatHelper = weChatHelper;
            // The handler is attached here because the first OnNavigatedTo is not a Back
            // navigation and would not attach it.
            _weChatHelper.MessageSubscribed += _weChatHelper_MessageSubscribed;
            WebViewSource = WebAPIHelper.IXSATRO_URI_HTTPS + "vue-xm-examine/faqinfo.html";
            _pageDialogService = pageDialogService;
            _notify = notify;
            LiveChatCommand = new Command(async () => await NavigateAsync(nameof(FeedbackPage)), AllowNavigation);
        }

        /// <summary>
        /// Because this is an async void handler, exceptions from the awaited calls do not reach
        /// whoever raised the event.
        /// </summary>
        async void _weChatHelper_MessageSubscribed(object sender, WeChatResponseEventArgs<SubscribeMessageResp> e)
        {
            // A declined subscription needs no server call.
            if (!e.Resp.IsConfirm)
            {
                return;
            }
            var response = await WebAPIHelper.RefreshToken();
            // A non-empty Message marks failure. The subscription call is made only after the
            // token refresh succeeds.
            if (!string.IsNullOrEmpty(response.Message))
            {
                await _pageDialogService.DisplayAlertAsync("提示", response.Message, "确定");
                return;
            }
            response = await WebAPIHelper.SubscribeHelpMessage(e.Resp, true);
            if (!string.IsNullOrEmpty(response.Message))
            {
                _notify.Long("发送消息失败。" + response.Message);
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Without this, the handler would keep firing while other pages are shown, and the
            // Back re-attach would register it twice.
            _weChatHelper.MessageSubscribed -= _weChatHelper_MessageSubscribed;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only back navigation re-attaches, because the constructor already attached the
            // handler for the first visit; attaching on every visit would stack duplicate
            // handlers.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _weChatHelper.MessageSubscribed += _weChatHelper_MessageSubscribed;
            }
        }

        public ICommand LiveChatCommand { get; }

        string webViewSource;

        public string WebViewSource
        {
            get => webViewSource;
            set => SetProperty(ref webViewSource, value);
        }
    }
}
