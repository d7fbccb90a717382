/*
 * Starts a WeChat payment from the monthly test page and reports its outcome. InvokeActionCommand
 * takes a "type,score" string, asks WebAPIHelper.HCXJPayOrder for an order, keeps the reply and
 * passes its signing fields to IWeChatHelper.RequestPay. The helper's Paid event reports the
 * result; on success the kept order number is checked with the server and ExecuteJSMethod is
 * raised for the view. Paid is subscribed in the constructor and removed on navigating away, which
 * also broadcasts StopAudio.
 */
using System;
using System.Windows.Input;
using Acr.UserDialogs;
using SelreLix.Core.Services;
using Prism.Commands;
using Prism.Navigation;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using WeChat.Core;
using WeChat.Core.Resp;
using Xamarin.Forms;

namespace SleepInterventionSystem.ViewModels
{
    public class QuestionInfoPageViewModel : ViewModelBase
    {
        IWeChatHelper _weChatHelper;
        /// <summary>
        /// Order from the latest HCXJPayOrder call; the Paid handler reads its out_trade_no, and it
        /// is set to null when the reply has the wrong type.
        /// </summary>
        HCPayOrderRespData _payOrderRespData;
        INotifyService _notify;
        bool _executeJSMethod;
        public ICommand InvokeActionCommand { get; }
        public ICommand GoBackCommand { get; }
        /// <summary>
        /// Set to true after the server confirms a payment; SetProperty raises a change only when
        /// the value differs, and nothing here resets it to false.
        /// </summary>
        public bool ExecuteJSMethod
        {
            get => _executeJSMethod;
            set => SetProperty(ref _executeJSMethod, value);
        }

        public QuestionInfoPageViewModel(INavigationService navigationService, INotifyService notify,IWeChatHelper weChatHelper) : base(navigationService)
        {
            Title = "每月一测";
            _weChatHelper = weChatHelper;
            _weChatHelper.Paid += _wxHelper_Paid;
            _notify = notify;
            // Expects the parameter's string form to be exactly two comma-separated parts, an
            // order type and an integer score, e.g. "A,80" gives type "A" and score 80; null,
            // another part count or a non-integer score returns silently.
            InvokeActionCommand = new Command(async (obj) =>
            {
                if (obj == null)
                {
                    return;
                }
                var ids = obj.ToString().Split(',');
                if (ids.Length != 2)
                {
                    return;
                }
                var type = ids[0];
                int score = 0;
                if (!int.TryParse(ids[1], out score))
                {
                    return;
                }
                // Empty means no error; each failure branch below fills it and it is shown once at
                // the end.
                string errMsg = string.Empty;
                if (!_weChatHelper.IsWXAppInstalled)
                {
                    errMsg = "无法跳转微信，请先安装微信";
                }
                else
                {
                    var response = await WebAPIHelper.HCXJPayOrder(type, score);
                    if (!string.IsNullOrEmpty(response.Message))
                    {
                        errMsg = response.Message;
                    }
                    else
                    {
                        // Only a reply of type HCPayOrderRespData can start payment; its fields
                        // are copied one to one into the PayReq.
                        if (response.Response is HCPayOrderRespData hcPayOrderRespData)
                        {
                            _payOrderRespData = hcPayOrderRespData;
                            var payReq = new WeChat.Core.Req.PayReq();
                            payReq.Prepayid = hcPayOrderRespData.prepayid;
                            payReq.Package = hcPayOrderRespData.package;
                            payReq.Partnerid = hcPayOrderRespData.partnerid;
                            payReq.NonceStr = hcPayOrderRespData.nonceStr;
                            payReq.TimeStamp = hcPayOrderRespData.timeStamp;
                            payReq.Sign = hcPayOrderRespData.paySign;
                            _weChatHelper.RequestPay(payReq);
                        }
                        else
                        {
                            _payOrderRespData = null;
                            errMsg = "后台返回数据格式错误";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(errMsg))
                {
                    // The command may resume after an await, so the notice is posted to the main
                    // thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        notify.Long("支付失败。" + errMsg);
                    });
                }
            });

            GoBackCommand = new Command(async () => {
                await navigationService.GoBackAsync();
            });
        }

        private async void _wxHelper_Paid(object sender, WeChatResponseEventArgs<PayResp> e)
        {
            // ERR_OK leads to the server check; any other code shows a failure notice except
            // ERR_USER_CANCEL, which passes silently.
            switch (e.Resp.ErrCode)
            {
                case ErrCode.ERR_OK:
                    if (_payOrderRespData != null)
                    {
                        var response = await WebAPIHelper.CheckPayOrder(_payOrderRespData.out_trade_no);
                        if (!string.IsNullOrEmpty(response.Message))
                        {
                            _notify.Long("支付异常。" + response.Message);
                        }
                        else
                        {
                            ExecuteJSMethod = true;
                        }
                    }
                    else
                    {
                        _notify.Long("订单号为空。");
                    }
                    break;
                default:
                    if (e.Resp.ErrCode != ErrCode.ERR_USER_CANCEL)
                    {
                        _notify.Long($"支付失败。{e.Resp.ErrCode}");
                    }
                    break;
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Unsubscribing stops a page that has been left from reacting to later payments.
            _weChatHelper.Paid -= _wxHelper_Paid;
            // Sends StopAudio with a null AudioInfo to any MessagingCenter subscriber.
            MessagingCenter.Send<object, AudioInfo>(this, "StopAudio", null);
        }

    }
}
