/*
 * Payment counterpart of WXActivity: the same intent hand-off to WeChatHelper, but OnResp only
 * converts a response of type 5 into a core PayResp carrying just the error code, raises the
 * helper's Paid event through NotifyPaid, and then closes.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Com.Tencent.MM.Opensdk.Modelpay;
using WeChat.Android;
using WeChat.Core;
using WeChat.Core.Resp;


namespace WeChat.Android
{
    /// <summary>
    /// Fixed class name ending in WXPayEntryActivity, exported so the other app can start it with
    /// the payment result.
    /// </summary>
    [Activity(Name = "com.calvovik.esleep.wxapi.WXPayEntryActivity", Exported = true)]
    public class WXPayActivity : Activity, Com.Tencent.MM.Opensdk.Openapi.IWXAPIEventHandler
    {
        private WeChatHelper _weChatHelper;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _weChatHelper = WeChatHelper.GetInstance();
            if (_weChatHelper == null || !_weChatHelper.HandleIntent(Intent, this))
            {
                this.Finish();
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            Intent = intent;
            if (_weChatHelper == null || !_weChatHelper.HandleIntent(Intent, this))
            {
                this.Finish();
            }
        }

        public void OnReq(Com.Tencent.MM.Opensdk.Modelbase.BaseReq baseReq)
        {

        }

        public void OnResp(Com.Tencent.MM.Opensdk.Modelbase.BaseResp baseResp)
        {
            // Responses of any other type are ignored, though the activity still finishes.
            if (baseResp.Type == 5)
            {
                var payResp = (Com.Tencent.MM.Opensdk.Modelpay.PayResp)baseResp;

                _weChatHelper.NotifyPaid(new WeChat.Core.Resp.PayResp
                {
                    ErrCode = (ErrCode)Enum.ToObject(typeof(ErrCode), payResp.MyErrCode)
                });
            }

            Finish();
        }
    }
}
