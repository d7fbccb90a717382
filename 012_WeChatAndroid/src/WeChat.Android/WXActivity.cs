/*
 * Activity that another app starts after a request sent through WeChatHelper. It passes its
 * incoming Intent to the shared helper's HandleIntent, with itself as the IWXAPIEventHandler that
 * receives the result. OnResp turns the SDK's launch, authorization, subscribe and send-message
 * responses into the app's own response types, hands each to the helper's matching method so the
 * helper's events fire, and then closes. If the helper's API isn't set up or the intent isn't
 * handled, the activity finishes at once.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using WeChat.Android;
using Com.Tencent.MM.Opensdk.Modelbiz;
using Com.Tencent.MM.Opensdk.Modelmsg;
using WeChat.Core;
using WeChat.Core.Enums;
using WeChat.Core.Resp;

namespace WeChat.Android
{
    /// <summary>
    /// The fixed Java class name, ending in .wxapi.WXEntryActivity like DefaultEntryClassName,
    /// gives the other app a known class to start; Exported lets another app start it.
    /// </summary>
    [Activity(Name = "com.calvovik.esleep.wxapi.WXEntryActivity", Exported = true)]
    public class WXActivity : Activity, Com.Tencent.MM.Opensdk.Openapi.IWXAPIEventHandler
    {
        private WeChatHelper _weChatHelper;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _weChatHelper = WeChatHelper.GetInstance();
            // HandleIntent returns false while Initialize has not created the API, so the activity
            // closes without any callback.
            if (_weChatHelper == null || !_weChatHelper.HandleIntent(Intent, this))
            {
                this.Finish();
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Replacing Intent means both the helper and later reads of Intent see the newest
            // intent, not the one the activity was created with.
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
            // Each case number is paired with the SDK response class it casts to; any other type
            // falls through to Finish without notifying anyone.
            switch (baseResp.Type)
            {
                case 19:
                    var launchResp = (WXLaunchMiniProgram.Resp)baseResp;
                    _weChatHelper.NotifyMiniProgramLaunched(new LaunchMiniProgramResp()
                    {
                        ErrCode = (ErrCode)Enum.ToObject(typeof(ErrCode), launchResp.MyErrCode),
                        ErrStr = launchResp.ErrStr,
                        OpenId = launchResp.OpenId,
                        Transaction = launchResp.Transaction,
                        ExtMsg = launchResp.ExtMsg,
                        Type = launchResp.Type
                    });
                    break;
                case 1:
                    var authResp = (SendAuth.Resp)baseResp;
                    // Authorization goes through OnAuthorizationResp instead of a direct notify,
                    // so the helper can check the state value and set a message first.
                    _weChatHelper.OnAuthorizationResp(new AuthorizationResp
                    {

                        ErrCode = (ErrCode)Enum.ToObject(typeof(ErrCode), authResp.MyErrCode),
                        ErrStr = authResp.ErrStr,
                        OpenId = authResp.OpenId,
                        Transaction = authResp.Transaction,
                        Code = authResp.Code,
                        State = authResp.State,
                        Lang = authResp.Lang,
                        Country = authResp.Country
                    });
                    break;
                case 18:
                    var subscribeMessageResp = (SubscribeMessage.Resp)baseResp;
                    _weChatHelper?.NotifyMessageSubscribed(new SubscribeMessageResp
                    {
                        ErrCode = (ErrCode)Enum.ToObject(typeof(ErrCode), subscribeMessageResp.MyErrCode),
                        ErrStr = subscribeMessageResp.ErrStr,
                        OpenId = subscribeMessageResp.OpenId,
                        Transaction = subscribeMessageResp.Transaction,
                        TemplateId = subscribeMessageResp.TemplateID,
                        IsConfirm = subscribeMessageResp.Action == "confirm",
                        Scene = (SubscribeMessageScene)Enum.ToObject(typeof(SubscribeMessageScene), subscribeMessageResp.Scene),
                        Reserved = subscribeMessageResp.Reserved
                    });
                    break;
                case 2:
                    var sendMessageToWXResp = (SendMessageToWX.Resp)baseResp;
                    _weChatHelper?.NotifyMessageSentToWX(new SendMessageToWXResp
                    {
                        ErrCode = (ErrCode)Enum.ToObject(typeof(ErrCode), sendMessageToWXResp.MyErrCode),
                        ErrStr = sendMessageToWXResp.ErrStr,
                        OpenId = sendMessageToWXResp.OpenId,
                        Transaction = sendMessageToWXResp.Transaction
                    });
                    break;
            }

            // Runs after every response, matched or not, so the activity never stays open once a
            // result arrives.
            Finish();
        }
    }
}
