/*
 * Lists paid services and buys the selected one through WeChat Pay. On a fresh navigation the list
 * is fetched from WebAPIHelper.GetHCServiceList; PayCommand requests an order for
 * CurrentHCServiceListResp, stores it and calls IWeChatHelper.RequestPay. The Paid handler then
 * verifies the stored order with the server, with IsPaying true during the check. Paid is
 * subscribed in the constructor and unsubscribed when the page is left.
 */
using SelreLix.Core.Services;
using Prism.Navigation;
using Prism.Services;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using System.Collections.Generic;
using System.Windows.Input;
using WeChat.Core;
using WeChat.Core.Req;
using WeChat.Core.Resp;
using Xamarin.Forms;
using System;
using Acr.UserDialogs;

namespace SleepInterventionSystem.ViewModels
{
    public class ServiceListPageViewModel: ViewModelBase
    {
        private List<HCServiceItem> _hcServiceListRespCollection;
        private HCServiceItem _currentHCServiceListResp;
        /// <summary>
        /// True only while CheckPayOrder is awaited after a successful payment.
        /// </summary>
        bool _isPaying;
        IPageDialogService _pageDialogService;
        INotifyService _notify;
        IWeChatHelper _wxChatHelper;
        /// <summary>
        /// Last order created by PayCommand; set to null when the reply is not HCPayOrderRespData,
        /// and read by the Paid handler.
        /// </summary>
        HCPayOrderRespData _payOrderRespData;


        public List<HCServiceItem> HCServiceListRespCollection
        {
            get => _hcServiceListRespCollection;
            set => SetProperty(ref _hcServiceListRespCollection, value);
        }

        public HCServiceItem CurrentHCServiceListResp
        {
            get => _currentHCServiceListResp;
            set => SetProperty(ref _currentHCServiceListResp, value);
        }

        public bool IsPaying
        {
            get => _isPaying;
            set => SetProperty(ref _isPaying, value);
        }

        /// <summary>
        /// Exposes the shared Settings.Instance to the view.
        /// </summary>
        public Settings Settings { get; set; }

        public ICommand PayCommand { get; }
        public ServiceListPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService,INotifyService notify,IWeChatHelper weChatHelper) : base(navigationService)
        {
            Settings = Settings.Instance;

            _pageDialogService = pageDialogService;
            _notify = notify;

            _wxChatHelper = weChatHelper;
            _wxChatHelper.Paid += _wxChatHelper_Paid;

            PayCommand = new Command(async () =>
            {
                // Checks run in order, selection first and then WeChat installation, so only the
                // first problem is reported; an empty message means the payment request went out.
                string errMsg = string.Empty;
                if (CurrentHCServiceListResp == null)
                {
                    errMsg = "请先选择要付费的项目";
                }
                else if(! _wxChatHelper.IsWXAppInstalled)
                {
                    errMsg = "无法跳转微信，请先安装微信";
                }
                else
                {
                    // Orders are created from the selected item's id; a non-empty Message marks a
                    // server-side failure.
                    var response = await WebAPIHelper.HCPayOrder(CurrentHCServiceListResp.id);
                    if (!string.IsNullOrEmpty(response.Message))
                    {
                        errMsg =response.Message;
                    }
                    else
                    {
                        if (response.Response is HCPayOrderRespData hcPayOrderRespData)
                        {
                            _payOrderRespData = hcPayOrderRespData;
                            var payReq = new PayReq();
                            payReq.Prepayid = hcPayOrderRespData.prepayid;
                            payReq.Package = hcPayOrderRespData.package;
                            payReq.Partnerid = hcPayOrderRespData.partnerid;
                            payReq.NonceStr = hcPayOrderRespData.nonceStr;
                            payReq.TimeStamp = hcPayOrderRespData.timeStamp;
                            payReq.Sign = hcPayOrderRespData.paySign;
                            _wxChatHelper.RequestPay(payReq);
                        }
                        else
                        {
                            _payOrderRespData = null;
                            errMsg = "后台返回数据格式错误";
                        }
                    }
                }

                if(!string.IsNullOrEmpty(errMsg))
                {
                    // Errors from this command use a modal alert, while payment results from the
                    // Paid handler use notices.
                    await _pageDialogService.DisplayAlertAsync("提示",errMsg,"确定");
                }
            });
        }

        private async void _wxChatHelper_Paid(object sender, WeChatResponseEventArgs<PayResp> e)
        {
            // Unlike QuestionInfoPageViewModel, every non-OK code, user cancel included, gives the
            // same failure notice.
            if (e.Resp.ErrCode != ErrCode.ERR_OK)
            {
                _notify.Long("支付失败。");
            }
            else
            {
                if (_payOrderRespData != null)
                {

                    // IsPaying brackets the server check and is reset after either outcome of the
                    // response.
                    IsPaying = true;
                    var response = await WebAPIHelper.CheckPayOrder(_payOrderRespData.out_trade_no);
                    if (!string.IsNullOrEmpty(response.Message))
                    {
                        _notify.Long("支付异常。" + response.Message);
                    }
                    else
                    {
                        _notify.Long("支付成功。");
                    }
                    IsPaying = false;
                }
                else
                {
                    _notify.Long("订单号为空。");
                }
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Removing the handler stops this page from processing payments made after it is left.
            _wxChatHelper.Paid -= _wxChatHelper_Paid;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Only a fresh navigation loads the list, so coming back to the page keeps the current
            // list without another request.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                var response = await WebAPIHelper.GetHCServiceList();
                if (!string.IsNullOrEmpty(response.Message))
                {
                    await _pageDialogService.DisplayAlertAsync("提示", "获取服务列表失败。\r\n"+ response.Message, "确定");
                    // After the alert, codes -1 and -2 also leave the page; other failure codes
                    // keep the user here with no list loaded.
                    if (response.Code == -2 || response.Code == -1)
                    {
                        await NavigationService.GoBackAsync();
                    }
                }
                else
                {
                    // A reply of another type leaves HCServiceListRespCollection unchanged.
                    if (response.Response is HCServiceListResp hCServiceListResp)
                    {
                        HCServiceListRespCollection = hCServiceListResp.priceList;
                    }
                }
            }
        }
    }
}
