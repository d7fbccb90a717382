/*
 * Wraps HTTP calls to the app's back end through RestSharp and returns each result as a
 * WebAPIResponse. Most request methods build a RestClient for one path under IXSATRO__APP_URI, add
 * query, form or JSON parameters and hand them to AccessWebAPIAsync. That helper attaches the
 * stored JSESSIONID cookie, unwraps the RespBase<T> envelope, and turns server codes and network
 * failures into a Message. Results that must outlive a call are written into Settings.Instance,
 * which holds the session id, tokens, user profile, coupons and QR code; the login methods all
 * pass through Login, which captures the session cookie that later requests send.
 * InsertMattressReports drains locally stored bracelet reports and their files, and small helpers
 * convert between epoch counts and DateTime.
 */
using RestSharp;
using SleepInterventionSystem.DAL;
using SleepInterventionSystem.Enums;
using SleepInterventionSystem.Models;
using SleepInterventionSystem.Net.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using WeChat.Core;
using WeChat.Core.Data;
using WeChat.Core.Resp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using ESleep.DAL;
using Newtonsoft.Json;
using MindReadingBand.Data;
using System.IO;
using CALVOVIK.Core.DAL;
using CALVOVIK.Core.Models;
using ZennoRia.ViewModels;

namespace SleepInterventionSystem.Helpers
{
    /// <summary>
    /// Static holder of the endpoint addresses, result codes and request methods. Its only mutable
    /// field is the reentrancy flag used by InsertMattressReports; all other shared state lives in
    /// Settings.Instance.
    /// </summary>
    public static class WebAPIHelper
    {
        /// <summary>
        /// Read once, when the type is initialised. The value is joined directly to
        /// "cloud-bracelet" and similar suffixes, so an override must end with '/' or the paths run
        /// together.
        /// </summary>
        internal static readonly string IXSATRO_URI_HTTPS = Environment.GetEnvironmentVariable("CALVOVIK_API_URI") ?? "https://www.sleepcloud.example/";

        /// <summary>
        /// A const, so values built from it at compile time, such as AUDIO_URI and
        /// FEEDBACK_AUDIO_URI_IOS, ignore the environment override that applies to
        /// IXSATRO_URI_HTTPS.
        /// </summary>
        internal const string IXSATRO_URI_WITHOUT_WWW = "http://sleepcloud.example/";

        /// <summary>
        /// Every request path below starts with '/', so a login call, for example, goes to this
        /// base followed by "/login/login".
        /// </summary>
        public static readonly string IXSATRO__APP_URI = IXSATRO_URI_HTTPS + "cloud-bracelet";

        /// <summary>
        /// Follows the environment override because it is a static readonly field and not a const.
        /// </summary>
        public static readonly string FEEDBACK_AUDIO_URI = IXSATRO_URI_HTTPS + "audio/feedback/";

        /// <summary>
        /// Same suffix as FEEDBACK_AUDIO_URI but built on the fixed http base, so it stays
        /// unchanged when CALVOVIK_API_URI is set.
        /// </summary>
        public const string FEEDBACK_AUDIO_URI_IOS = IXSATRO_URI_WITHOUT_WWW + "audio/feedback/";

        public const string AUDIO_URI = IXSATRO_URI_WITHOUT_WWW + "audio/";

        /// <summary>
        /// Page address built on the overridable base. Nothing in this class requests it.
        /// </summary>
        public static readonly string USER_AGREEMENT_URI = IXSATRO_URI_HTTPS + "vue-xm-examine/UserAgreement_calvovik.html";

        // 微信 Web API；设置 CALVOVIK_API_URI 时由替代服务器应答
        internal static readonly string WECHAT_API_URI = Environment.GetEnvironmentVariable("CALVOVIK_API_URI") ?? "https://api.weixin.qq.com/";

        /// <summary>
        /// Value of RespBase.code for a successful call. AccessWebAPIAsync leaves Message empty for
        /// this code and for WX_LOGIN_ACCESSTOKEN; any other code copies the server's msg into
        /// Message.
        /// </summary>
        public const int SUCCEED = 1;

        /// <summary>
        /// This code and LOGIN_MSG_KICKOUT are the only codes that make AccessWebAPIAsync call
        /// Settings.Instance.Logout() before it returns.
        /// </summary>
        public const int LOGIN_MSG_NOLOGIN = -1;

        public const int LOGIN_MSG_KICKOUT = -2;

        public const int LOGIN_MSG_VCODE = -3;

        public const int LOGIN_MSG_USERNAME = -4;

        public const int LOGIN_MSG_PHONE_EXIT = -5;

        public const int LOGIN_MSG_SESSION = -6;

        public const int LOGIN_DATE_FORMAT = -7;

        /// <summary>
        /// Treated like SUCCEED by AccessWebAPIAsync, so a response carrying this code has no
        /// Message.
        /// </summary>
        public const int WX_LOGIN_ACCESSTOKEN = -8;

        public const int LOGIN_MSG_NO_PERMISSION = -9;

        public const int LOGIN_MSG_NEED_PAY = -10;

        public const int EXIST_MOBILE_PHONE = -12;

        /// <summary>
        /// Set while InsertMattressReports runs, so a second call made before the first finishes
        /// returns at once. It is a plain static bool that the finally block clears.
        /// </summary>
        static bool _isInsertMattressReport = false;

        /// <summary>
        /// 1000 × 60 × 10 = 600,000 milliseconds, which is ten minutes.
        /// </summary>
        const int MIN_MILLISECONDS_UPLOAD = 1000 * 60 * 10;

        /// <summary>
        /// Common transport for most calls. T is the type of the payload inside RespBase&lt;T&gt;,
        /// and the payload is placed in Response. Callers treat an empty Message as success. When
        /// the device is offline, no request is sent: RestResponse stays null and Code keeps its
        /// default value.
        /// </summary>
        private static async Task<WebAPIResponse> AccessWebAPIAsync<T>(RestClient client, RestRequest request)
        {
            WebAPIResponse response = new WebAPIResponse();
            // Connectivity is the Xamarin.Essentials check. Any state other than full Internet
            // access ends the call here, so callers that read RestResponse must allow it to be
            // null.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                response.Message = "请确认网络已连接";
            }
            else
            {
                // The session id comes from Settings. It is set by Login from the response
                // headers, so every later request carries the session of the most recent login.
                request.AddCookie("JSESSIONID", Settings.Instance.JSESSIONID);
                try
                {
                    // RestSharp deserialises the body into RespBase<T>. IsSuccessful covers both
                    // transport success and a success status code; other outcomes fall to the else
                    // branch, with no exception thrown.
                    var resp = await client.ExecuteTaskAsync<RespBase<T>>(request);
                    response.RestResponse = resp;
                    if (resp.IsSuccessful)
                    {
                        RespBase<T> respBase = resp.Data;
                        response.Code = respBase.code;
                        response.Response = respBase.data;
                        // Example: a body whose code is -2 causes a logout and copies msg into
                        // Message. A body whose code is 1 leaves Message empty, and Response still
                        // holds the payload.
                        switch (respBase.code)
                        {
                            case LOGIN_MSG_NOLOGIN:
                            case LOGIN_MSG_KICKOUT:
                                Settings.Instance.Logout();
                                response.Message = respBase.msg;
                                break;
                            case WX_LOGIN_ACCESSTOKEN:
                            case SUCCEED:
                                break;
                            default:
                                response.Message = respBase.msg;
                                break;
                        }
                    }
                    else
                    {
                        // Separates a refused or unreachable connection from other transport
                        // errors, so the user sees a short message instead of RestSharp's error
                        // text.
                        if (resp.ErrorException is WebException webException && webException.Status == WebExceptionStatus.ConnectFailure)
                        {
                            response.Exception = webException;
                            response.Message = "网络连接失败";
                        }
                        else
                        {
                            response.Exception = resp.ErrorException;
                            response.Message = "网络异常，异常信息：" + resp.ErrorMessage;
                        }
                    }
                }
                catch (HttpRequestException e)
                {
                    // Covers exceptions thrown out of ExecuteTaskAsync, as opposed to errors it
                    // reports through ErrorException.
                    response.Exception = e;
                    response.Message = "连接网络失败，请确认网络连接正常";
                }
                catch (Exception e)
                {
                    // Any other exception is stored with its own text as the Message, so callers
                    // never see an exception from this method.
                    response.Exception = e;
                    response.Message = e.Message;
                }
            }
            return response;
        }

        // 登陆接口
        public static async Task<WebAPIResponse> LoginAsync(string uuid)
        {
            // Logs in by uuid alone and shares cookie capture and profile storage with the other
            // login paths through Login.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/login");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("uuid", uuid);
            return await Login(client, request);
        }

        /// <summary>
        /// Success is judged by a LoginResp with a non-null user, not by Code. In that case the
        /// method saves the session cookie, replaces the stored user profile and, when
        /// updateUserInfo is true, refreshes the QR code and user info in the background. The
        /// response is returned unchanged in every case.
        /// </summary>
        static async Task<WebAPIResponse> Login(RestClient client, RestRequest request, bool updateUserInfo = true)
        {
            var response = await AccessWebAPIAsync<LoginResp>(client, request);
            LoginResp loginResp = response.Response as LoginResp;

            // => 如果登陆成功
            if (loginResp != null && loginResp.user != null)
            {
                // 保存 Cookie
                if (response.RestResponse.Headers?.Count > 0)
                {
                    // Joins the values of all response headers into one string, so JSESSIONID is
                    // found whichever header carries it.
                    StringBuilder sb = new StringBuilder();
                    response.RestResponse.Headers.ForEach(h => sb.Append(h.Value.ToString()));
                    var headerStr = sb.ToString();
                    if (headerStr.IndexOf("JSESSIONID") != -1)
                    {
                        // Skips the 10 letters of the name plus the '='. Example: from
                        // "JSESSIONID=ABC123; Path=/" the code takes "ABC123; Path=/" here, and
                        // the next step cuts it at the first ';', which gives "ABC123".
                        var sid = headerStr.Substring(headerStr.IndexOf("JSESSIONID") + 11);
                        if (!string.IsNullOrEmpty(sid))
                        {
                            Settings.Instance.JSESSIONID = sid.Substring(0, sid.IndexOf(';'));
                        }
                    }
                }

                //保存数据
                Settings.Instance.OpenId = loginResp.user.app_openid;
                // The server's uuid replaces whatever was stored before, and GetUserInfo,
                // GetUserQRCode and the payment calls later read it from Settings.
                Settings.Instance.UUID = loginResp.user.uuid;
                // Builds a fresh profile from the login payload. A null gender becomes 0. The
                // birth value is read as seconds, so 0 or null gives default(DateTime). BindWeChat
                // is true only when an AccessToken is already stored, which is why the WeChat
                // login saves its tokens before it calls LoginAsync.
                Settings.Instance.User = new UserModel()
                {
                    UserName = loginResp.user.user_name,
                    NickName = loginResp.user.nick_name,
                    UserLogo = loginResp.user.user_logo,
                    Gender = (Gender)(loginResp.user.user_gender ?? 0),
                    MobilePhone = loginResp.user.user_phone,
                    Birth = ConvertSecondsToDateTime(loginResp.user.user_birth),
                    Address = AddressHelper.GetAddress(loginResp.user.user_location),
                    Education = loginResp.user.user_education,
                    BindWeChat = !string.IsNullOrEmpty(Settings.Instance.AccessToken)
                };

                // Task.Run is not awaited, so Login returns before these calls finish. The two
                // calls run one after the other, QR code first. Register passes false to skip
                // them.
                if (updateUserInfo)
                {
                    // Any exception inside this task is not observed by the caller.
                    Task.Run(async () =>
                    {
                        await GetUserQRCode();
                        await GetUserInfo();
                    });
                }
            }

            return response;
        }

        // 通过微信登陆，将code传给后台，换取AccessToken和uuid，并保存
        public static async Task<WebAPIResponse> LoginAsync(string code, string phoneSys, string phoneVersion
            , string phoneBrand, string phoneModel, string phoneIMEI)
        {
            // Sends the WeChat authorisation code and device details to the back end, which trades
            // them for tokens and the user's uuid.
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("code", code);
            request.AddParameter("phone_sys", phoneSys);
            request.AddParameter("phone_version", phoneVersion);
            request.AddParameter("phone_brand", phoneBrand);
            request.AddParameter("phone_model", phoneModel);
            request.AddParameter("phone_imei", phoneIMEI);

            RestClient client = new RestClient(IXSATRO__APP_URI + "/weixinapp/getAccessTokenByCode");
            var response = await AccessWebAPIAsync<SleepInterventionSystem.Models.GetAccessTokenByCodeResp>(client, request);
            // The tokens are stored first so that Login sees an AccessToken and marks the profile
            // as bound to WeChat. If the exchange fails, the exchange response is returned;
            // otherwise the second login's response replaces it.
            if (response.Response is SleepInterventionSystem.Models.GetAccessTokenByCodeResp respMsg)
            {
                Settings.Instance.AccessToken = respMsg.access_token;
                Settings.Instance.ExpiresIn = respMsg.expires_in;
                Settings.Instance.RefreshToken = respMsg.refresh_token;

                response = await LoginAsync(respMsg.uuid);
            }

            return response;
        }

        // 获取用户信息
        public static async Task<WebAPIResponse> GetUserInfo()
        {
            // With no stored uuid, no request is sent and an empty response comes back: no
            // Message, Code 0, Response null.
            if (string.IsNullOrEmpty(Settings.Instance.UUID))
            {
                return new WebAPIResponse();
            }
            RestClient client = new RestClient(IXSATRO__APP_URI + "/hcService/getUserinfo");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("user_uuid", Settings.Instance.UUID);
            var response = await AccessWebAPIAsync<GetUserInfoResp>(client, request);
            // Only the valid_date field is kept from the payload. CheckPayOrder calls this method
            // after a confirmed payment so that the stored validity moves forward.
            if (response.Response is GetUserInfoResp respObj)
            {
                //保存数据
                Settings.Instance.UpdateValidDate(respObj.eUser.valid_date);
            }
            return response;
        }

        // 更新
        public static async Task<WebAPIResponse> CheckUpdate()
        {
            // A new RestRequest with no method argument uses RestSharp's default, GET.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/update/findBraceletAppUpdate");
            RestRequest request = new RestRequest();
            var response = await AccessWebAPIAsync<FindESleepAppUpdateResp>(client, request);
            if (response.Response is FindESleepAppUpdateResp respObj)
            {
                // A payload with no update entry is turned into a null Response, so callers can
                // test Response alone to learn whether an update exists.
                if (respObj.update == null)
                {
                    response.Response = null;
                }
            }
            return response;
        }

        // 刷新Access_Token
        public static async Task<WebAPIResponse> RefreshToken()
        {
            // Sends the stored access token, openid and refresh token as query parameters.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/weixinapp/refreshAccessToken");
            RestRequest request = new RestRequest(Method.GET);

            request.AddParameter("accessToken", Settings.Instance.AccessToken);
            request.AddParameter("openID", Settings.Instance.OpenId);
            request.AddParameter("refreshToken", Settings.Instance.RefreshToken);

            var response = await AccessWebAPIAsync<RefreshAccessTokenResp>(client, request);
            //保存数据
            if (response.Response is RefreshAccessTokenResp respObj)
            {
                // A non-empty refresh_token_timeout clears the stored user instead of updating
                // tokens. Otherwise the tokens and openid are replaced only when all three come
                // back non-empty, so a partial reply leaves the old values in place.
                if (!string.IsNullOrEmpty(respObj.refresh_token_timeout))
                {
                    Settings.Instance.User = null;
                }
                else
                {
                    if (!string.IsNullOrEmpty(respObj.access_token) && !string.IsNullOrEmpty(respObj.refresh_token) && !string.IsNullOrEmpty(respObj.openid))
                    {
                        Settings.Instance.AccessToken = respObj.access_token;
                        Settings.Instance.ExpiresIn = respObj.expires_in;
                        Settings.Instance.RefreshToken = respObj.refresh_token;

                        Settings.Instance.OpenId = respObj.openid;
                    }
                }
            }

            return response;
        }

        //发送订阅消息
        public static async Task<WebAPIResponse> SubscribeHelpMessage(WeChat.Core.Resp.SubscribeMessageResp e, bool forceRefreshToken)
        {
            // Sends the help-desk subscription card through the WeChat API with the stored base
            // access token. forceRefreshToken allows one token fetch: either up front, when no
            // token is stored, or after WeChat rejects the message, followed by one recursive
            // retry with the flag set to false. Example: empty token with force true fetches a
            // token, clears the flag, posts once, and a failure then sets Message to errmsg with
            // no retry.
            WebAPIResponse response = new WebAPIResponse();

            if (string.IsNullOrEmpty(Settings.Instance.BaseAccessToken) & forceRefreshToken)
            {
                response = await GetBaseAccessTokenAsync();
                // A failed token fetch ends the call with the fetch response, so its Message
                // reaches the caller.
                if (!string.IsNullOrEmpty(response.Message))
                {
                    return response;
                }

                forceRefreshToken = false;
            }

            RestRequest request = new RestRequest
            {
                Method = Method.POST,
                RequestFormat = DataFormat.Json,
            };

            // The Scene enum is sent as its numeric value in string form. The template content and
            // colour are fixed and do not depend on e.
            request.AddJsonBody(new SubscribeMessageRequest
            {
                touser = e.OpenId,
                template_id = e.TemplateId,
                url = "https://sleepcloud.example/vue-examine/erweima.html",
                scene = ((int)e.Scene).ToString(),
                title = "客服入口",
                data = new SubscribeMessageData
                {
                    content = new SubscribeMessageContent
                    {
                        value = "点击卡片关注客服",
                        color = "#000000"
                    }
                }
            });

            // The token travels in the query string. AccessWebAPIAsync still adds the JSESSIONID
            // cookie and still reads the body as RespBase, which is why the content is parsed
            // again just below.
            response = await AccessWebAPIAsync<SubscribeMessageResponse>(new RestClient(WECHAT_API_URI + "cgi-bin/message/template/subscribe?" +
                "access_token=" + Settings.Instance.BaseAccessToken), request);
            // Runs only when the HTTP exchange succeeded. If it did not, Response stays as
            // AccessWebAPIAsync left it, the type test below fails, and the transport Message is
            // returned.
            if (response.RestResponse?.IsSuccessful == true)
            {
                // 微信的应答是 {errcode, errmsg}，不是 RespBase
                response.Response = JsonConvert.DeserializeObject<SubscribeMessageResponse>(response.RestResponse.Content);
            }
            if (response.Response is SubscribeMessageResponse respMsg)
            {
                // Both fields must match for success: errcode must equal ErrCode.SUCCESS and
                // errmsg must be exactly "ok".
                if (respMsg.errcode != ErrCode.SUCCESS || respMsg.errmsg != "ok")
                {
                    if (forceRefreshToken)
                    {
                        // The result of this fetch is not checked. The retry below runs with the
                        // flag set to false, so it posts once more and then reports errmsg.
                        await GetBaseAccessTokenAsync();

                        response = await SubscribeHelpMessage(e, false);
                    }
                    else
                    {
                        response.Message = respMsg.errmsg;
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Asks the back end for a WeChat base access token. The token is stored only when the
        /// payload's success flag is set, but the response is returned either way, so a caller
        /// needs to look at Message or the payload.
        /// </summary>
        public static async Task<WebAPIResponse> GetBaseAccessTokenAsync()
        {
            RestClient client = new RestClient(IXSATRO__APP_URI + "/weixinapp/getBaseAccessToken");
            var response = await AccessWebAPIAsync<GetBaseAccessTokenResp>(client, new RestRequest(Method.GET));
            if (response.Response is GetBaseAccessTokenResp respObj)
            {
                if (respObj.success)
                {
                    Settings.Instance.BaseAccessToken = respObj.base_access_token;
                }
            }

            return response;
        }

        // 获取App价格
        public static async Task<WebAPIResponse> GetHCServiceList()
        {
            // Returns the service list payload without storing it.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/hcService/getHcServiceList");
            RestRequest request = new RestRequest(Method.GET);
            var response = await AccessWebAPIAsync<HCServiceListResp>(client, request);
            return response;
        }

        /// <summary>
        /// Creates a payment order for a service package for the logged-in user. orderType is
        /// always 5, and the openid and uuid come from Settings.
        /// </summary>
        public static async Task<WebAPIResponse> HCPayOrder(int serviceId)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("serviceId", serviceId);
            request.AddParameter("orderType", 5);
            request.AddParameter("appOpenId", Settings.Instance.OpenId);
            request.AddParameter("uuid", Settings.Instance.UUID);

            var response = await AccessWebAPIAsync<HCPayOrderRespData>(new RestClient(IXSATRO__APP_URI + "/payment/hcWxPayOrder"), request);
            return response;
        }

        /// <summary>
        /// 下单接口
        /// </summary>
        /// <param name="tableCode"></param>
        /// <param name="testId"></param>
        /// <returns></returns>
        public static async Task<WebAPIResponse> HCXJPayOrder(string tableCode, int testId)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("uuid", Settings.Instance.UUID);
            request.AddParameter("orderType", 5);
            request.AddParameter("table_code", tableCode);
            request.AddParameter("test_id", testId);
            request.AddParameter("appOpenId", Settings.Instance.OpenId);

            var response = await AccessWebAPIAsync<HCPayOrderRespData>(new RestClient(IXSATRO__APP_URI + "/payment/hcWxPayOrder"), request);
            return response;
        }

        /// <summary>
        /// Calls the payment endpoint without AccessWebAPIAsync: no connectivity check, no session
        /// cookie and no RespBase unwrapping. A code other than 1 copies the payload's message
        /// field, and a failed HTTP status becomes a message that names the status code.
        /// </summary>
        private static async Task<WebAPIResponse> HCPayOrderInner(RestRequest request)
        {
            var response = new WebAPIResponse();

            RestClient client = new RestClient(IXSATRO__APP_URI + "/payment/hcWxPayOrder");
            try
            {
                var resp = await client.ExecuteTaskAsync<HCPayOrderResp>(request);
                if (resp.IsSuccessful)
                {
                    HCPayOrderResp obj = resp.Data;
                    if (obj.code != 1)
                    {
                        response.Message = obj.message;
                    }

                    response.Response = obj.data;
                }
                else
                {
                    response.Message = $"服务器状态异常，状态码：{resp.StatusCode}";
                }
            }
            catch (HttpRequestException)
            {
                response.Message = "请确认网络连接正常";
            }
            catch (Exception e)
            {
                response.Message = e.Message;
            }
            return response;
        }

        /// <summary>
        /// 检查微信支付是否成功
        /// </summary>
        /// <param name="outTradeNo"></param>
        /// <returns></returns>
        public static async Task<WebAPIResponse> CheckPayOrder(string outTradeNo)
        {
            // This empty response is replaced by the one from AccessWebAPIAsync below.
            var response = new WebAPIResponse();

            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("out_trade_no", outTradeNo);

            response = await AccessWebAPIAsync<CheckPayOrderRespData>(new RestClient(IXSATRO__APP_URI + "/payment/orderQuery"), request);

            // Checks the payment query in two stages: a failed query reports err_code_des, and a
            // query that succeeded with any trade_state other than "SUCCESS" reports
            // trade_state_desc. Only a fully successful trade refreshes user info, and that result
            // is not merged into the response returned here.
            if (response.Response is CheckPayOrderRespData payOrderRespData)
            {
                if (payOrderRespData.result_code != "SUCCESS")
                {
                    response.Message = payOrderRespData.err_code_des;
                }
                else if (payOrderRespData.trade_state != "SUCCESS")
                {
                    response.Message = payOrderRespData.trade_state_desc;
                }
                else
                {
                    await GetUserInfo();
                }
            }
            return response;
        }

        // 获取睡眠方案详细，包括白噪音，音乐
        public static async Task<WebAPIResponse> GetSleepScheme(int audioPlanMode, string uuid)
        {
            // flag carries the numeric value of audioPlanMode. The uuid is passed in by the caller
            // instead of being read from Settings.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/scheme/getSleepScheme");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("flag", audioPlanMode);
            request.AddParameter("uuid", uuid);

            return await AccessWebAPIAsync<SleepSchemeResponse>(client, request);
        }

        /// <summary>
        /// 记录用户打开应用的记录
        /// </summary>
        /// <param name="appUserRecord"></param>
        /// <returns></returns>
        static async Task<WebAPIResponse> InsertAppUserRecord(AppUserRecord appUserRecord)
        {
            // Sends the whole AppUserRecord as a JSON body. The payload type is object, so only
            // Code and Message carry meaning.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/appUserRecord/insertAppUserRecord");
            RestRequest request = new RestRequest(Method.POST);
            request.AddJsonBody(appUserRecord);

            return await AccessWebAPIAsync<object>(client, request);
        }

        //记录错误日志
        public static Task<WebAPIResponse> InsertAppLog(string uuid, string message)
        {
            // Returns the task from AccessWebAPIAsync directly without awaiting it, so the caller
            // decides whether to wait for the log upload.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/appUserRecord/insertAppErrorLog");
            RestRequest request = new RestRequest(Method.POST);
            request.AddJsonBody(new InsertAppLogReq()
            {
                user_uuid = uuid,
                error = message
            });

            return AccessWebAPIAsync<object>(client, request);
        }

        // 发送验证码
        public static Task<WebAPIResponse> SendVCode(string mobilePhone)
        {
            // Asks the server to send a verification code to the number. The result has no payload
            // of use, and errors appear only in Message.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/sendVcode");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("mobile_phone", mobilePhone);

            return AccessWebAPIAsync<object>(client, request);
        }

        // 绑定手机号
        public static async Task<WebAPIResponse> BindMobilePhone(string userUuid, string mobilePhone, string vCode)
        {
            // These are POST parameters, so RestSharp sends them as form fields. The local
            // profile's phone number is updated only when Code is SUCCEED, unlike most methods
            // here, which test the payload type.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/bindMobilePhone");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", userUuid);
            request.AddParameter("mobile_phone", mobilePhone);
            request.AddParameter("vcode", vCode);

            var response = await AccessWebAPIAsync<BindMobilePhoneResp>(client, request);

            if (response.Code == SUCCEED)
            {
                Settings.Instance.UpdateMobilePhone(mobilePhone);
            }
            return response;
        }

        // 相同手机号
        public static async Task<WebAPIResponse> MergeAccount(string org_user_uuid, string src_user_uuid)
        {
            // Sends the two account uuids as form fields. Nothing is stored locally afterwards.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/mergeAccount");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("org_user_uuid", org_user_uuid);
            request.AddParameter("src_user_uuid", src_user_uuid);

            return await AccessWebAPIAsync<object>(client, request);
        }

        /// <summary>
        /// Optional filters are sent only when set: page and pageSize only when above 0, is_used
        /// only when 0 or more, and overdue only when is_used is 0. Example: GetCoupons(u, 1, 20,
        /// 0) sends user_uuid, page=1, page_size=20, is_used=0 and overdue=false, while
        /// GetCoupons(u) sends only user_uuid.
        /// </summary>
        public static async Task<WebAPIResponse> GetCoupons(string uuid, int page = 0, int pageSize = 0, int isUsed = -1, bool overdue = false)
        {
            RestClient client = new RestClient(IXSATRO__APP_URI + "/coupon/getcoupons");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", uuid);
            if (page > 0)
            {
                request.AddParameter("page", page);
            }
            if (pageSize > 0)
            {
                request.AddParameter("page_size", pageSize);
            }

            if (isUsed > -1)
            {
                request.AddParameter("is_used", isUsed);
                if (isUsed == 0)
                {
                    request.AddParameter("overdue", overdue);
                }
            }

            var response = await AccessWebAPIAsync<GetCouponsResp>(client, request);

            if (response.Response is GetCouponsResp resp)
            {
                // Hands the coupon list from this call to Settings.UpdateCoupons, so a filtered
                // request passes only the filtered list.
                Settings.Instance.UpdateCoupons(resp.coupons);
            }
            return response;
        }

        /// <summary>
        /// Sends only the coupon code. The user is identified by the session cookie that
        /// AccessWebAPIAsync attaches.
        /// </summary>
        public static async Task<WebAPIResponse> UseCoupon(string couponCode)
        {
            RestClient client = new RestClient(IXSATRO__APP_URI + "/coupon/useCoupon");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("coupon_code", couponCode);

            var response = await AccessWebAPIAsync<object>(client, request);
            return response;
        }

        /// <summary>
        /// Posts one stored report as JSON. Only transport-level failures, where Exception is set,
        /// are passed to BuglyHelper; a server error code is left for the caller to handle.
        /// </summary>
        public static async Task<WebAPIResponse> SubmitMattressData(BraceletReport mattressReport)
        {
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/submitBraceletData");
            RestRequest request = new RestRequest(Method.POST);
            request.AddJsonBody(mattressReport);

            var response = await AccessWebAPIAsync<SubmitMattressDataResp>(client, request);
            if (response.Exception != null)
            {
                BuglyHelper.CatchException(new Exception("SubmitMattressData failed.", response.Exception));
            }
            return response;
        }

        /// <summary>
        /// 提交睡眠监测数据
        /// </summary>
        /// <returns></returns>
        public static async Task<WebAPIResponse> InsertMattressReports()
        {
            // Runs in two phases. First it retries file folders left from earlier failed uploads;
            // then it uploads unsent database reports, together with their exported files, and
            // prunes old sent ones. The response returned is the last one from SubmitMattressData,
            // or an empty one when no report was submitted.
            WebAPIResponse response = new WebAPIResponse();

            // Returns an empty response at once when another run is in progress.
            if (_isInsertMattressReport)
            {
                return response;
            }

            _isInsertMattressReport = true;

            try
            {
                // Each folder under ReportFiles/Upload is named after the server report id its
                // files belong to, which is the layout built further down when a file upload
                // fails.
                var org_path = Path.Combine(FileSystem.AppDataDirectory, "ReportFiles", "Upload");
                if (Directory.Exists(org_path))
                {
                    var org_dirs = Directory.GetDirectories(org_path);
                    foreach (var dirPath in org_dirs)
                    {
                        var org_files = Directory.GetFiles(dirPath);
                        // A folder with no files has nothing left to send and is removed.
                        if (org_files.Length == 0)
                        {
                            Directory.Delete(dirPath, true);
                        }
                        else
                        {
                            // 此时的目录名称就是报告的ID
                            if (!long.TryParse(new DirectoryInfo(dirPath).Name, out long reportId))
                            {
                                // A folder name that is not a number is sent with report id 0.
                                reportId = 0;
                            }

                            WebAPIResponse submitOrgFilesResp = await WebAPIHelper.SubmitMattressFile(reportId, null, org_files);
                            if (submitOrgFilesResp.Code == SUCCEED && submitOrgFilesResp.Exception == null)
                            {
                                // A folder is removed only after both a SUCCEED code and no
                                // exception.
                                Directory.Delete(dirPath, true);
                            }
                            else
                            {
                                App.LogService.WriteError(submitOrgFilesResp.Exception, "Upload local org_files failed.");
                                // The first failure ends phase one, leaving later folders for the
                                // next run; phase two still runs.
                                break;
                            }
                        }
                    }
                }

                // Loads every stored report. Decisions below go into two lists that are written
                // back only after the loop.
                var bedReports = await DbContext.Instance.GetEntities<BraceletReport>();
                if (bedReports.Count > 0)
                {
                    List<BraceletReport> deleteBedReports = new List<BraceletReport>();
                    List<BraceletReport> uploadBedReports = new List<BraceletReport>();
                    for (int i = 0; i < bedReports.Count; i++)
                    {
                        // => 如果这个睡眠数据已经上传，则检查是否可以清理
                        if (bedReports[i].HasUpload)
                        {
                            // A report that was already sent is pruned once its end_time is more
                            // than 7 days ago. Example: one that ended 8 days ago is deleted, and
                            // one that ended 3 days ago stays.
                            if ((DateTime.Now - bedReports[i].end_time).TotalDays > 7)
                            {
                                deleteBedReports.Add(bedReports[i]);
                            }
                        }
                        else
                        {
                            // Each unsent report is submitted in stored order, and this response
                            // becomes the method's return value.
                            response = await SubmitMattressData(bedReports[i]);
                            if (response.Code == SUCCEED && response.Exception == null)
                            {
                                // After a successful upload, a report 7 or more days old is
                                // deleted at once. A newer one is marked HasUpload and kept until
                                // a later run prunes it.
                                if ((DateTime.Now - bedReports[i].end_time).TotalDays >= 7)
                                {
                                    deleteBedReports.Add(bedReports[i]);
                                }
                                else
                                {
                                    bedReports[i].HasUpload = true;
                                    uploadBedReports.Add(bedReports[i]);
                                }

                                var submitReportDataResp = response.Response as SubmitMattressDataResp;
                                // The local export folder is keyed by the report's local Id, and
                                // its files are sent under the report_id the server just returned.
                                if (submitReportDataResp != null && !string.IsNullOrEmpty(ExportRecordViewModel.Root))
                                {
                                    var path = Path.Combine(ExportRecordViewModel.Root, bedReports[i].Id.ToString());
                                    if (Directory.Exists(path))
                                    {
                                        var files = Directory.GetFiles(path);
                                        if (files.Length > 0)
                                        {
                                            var submitFilesResp = await WebAPIHelper.SubmitMattressFile(submitReportDataResp.report_id, null, files);
                                            // When the file upload fails, the files move to
                                            // Upload/<report_id> so that phase one retries them on
                                            // a later run. The export folder is then deleted
                                            // whether or not the upload succeeded.
                                            if (submitFilesResp.Code != SUCCEED || submitFilesResp.Exception != null)
                                            {
                                                var uploadPath = Path.Combine(FileSystem.AppDataDirectory, "ReportFiles", "Upload", submitReportDataResp.report_id.ToString());
                                                if (!Directory.Exists(uploadPath))
                                                {
                                                    Directory.CreateDirectory(uploadPath);
                                                }

                                                foreach (var file in files)
                                                {
                                                    File.Move(file, Path.Combine(uploadPath, new FileInfo(file).Name));
                                                }
                                            }
                                            Directory.Delete(path, true);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The first failed report upload ends the loop, and later reports
                                // wait for the next run. Reports handled before the failure are
                                // still deleted or updated below.
                                App.LogService.WriteError(response.Exception, $"Upload report failed. Code = {response.Code}");
                                break;
                            }
                        }
                    }

                    if (deleteBedReports.Count > 0)
                    {
                        // Database writes happen once, after the loop, in two batch calls.
                        await DbContext.Instance.DeleteEntities(deleteBedReports);
                    }

                    if (uploadBedReports.Count > 0)
                    {
                        await DbContext.Instance.UpdateEntities(uploadBedReports);
                    }
                }
            }
            finally
            {
                // Clears the flag even when an exception escapes. There is no catch block, so
                // file, database or upload exceptions reach the caller.
                _isInsertMattressReport = false;
            }

            return response;
        }

        /// <summary>
        /// Builds a multipart form with report_id, an optional single "file" part, and one
        /// "org_files" part for each path, all under the same field name. InsertMattressReports
        /// passes null for file and sends only org_files.
        /// </summary>
        public static async Task<WebAPIResponse> SubmitMattressFile(long reportId, string file, string[] org_files)
        {
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/submitBraceletFile");
            RestRequest request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddHeader("Content-Type", "multipart/form-data");
            request.AddParameter("report_id", reportId);
            if (!string.IsNullOrEmpty(file))
            {
                request.AddFile("file", file);
            }
            if (org_files != null && org_files.Length > 0)
            {
                foreach (var org_file in org_files)
                {
                    request.AddFile("org_files", org_file);
                }
            }

            return await AccessWebAPIAsync<object>(client, request);
        }

        // 注册
        public static async Task<WebAPIResponse> Register(string mobilePhone, string vCode, string password, string userName = "")
        {
            // Registration goes through Login with updateUserInfo false, so a returned user is
            // stored and the session cookie captured, but the background QR code and info refresh
            // does not run.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/register");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("mobile_phone", mobilePhone);
            request.AddParameter("vcode", vCode);
            request.AddParameter("username", userName);
            request.AddParameter("password", password);

            return await Login(client, request, false);
        }

        // 登陆
        public static async Task<WebAPIResponse> Login(string mobilePhone, string password, string uuid)
        {
            // Password login by POST. Success stores the session and profile and starts the
            // background refresh.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/login");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("mobile_phone", mobilePhone);
            request.AddParameter("password", password);
            request.AddParameter("uuid", uuid);
            return await Login(client, request);
        }

        // 验证码登陆
        public static async Task<WebAPIResponse> VCodeLogin(string mobilePhone, string vCode,
            string phoneSys, string phoneVersion, string phoneBrand, string phoneModel)
        {
            // Verification-code login sends its parameters in the query string (GET), and the
            // result is handled by the same Login path.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/vcodelogin");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("mobile_phone", mobilePhone);
            request.AddParameter("vcode", vCode);

            request.AddParameter("phone_sys", phoneSys);
            request.AddParameter("phone_version", phoneVersion);
            request.AddParameter("phone_brand", phoneBrand);
            request.AddParameter("phone_model", phoneModel);

            return await Login(client, request);
        }

        // 修改用户信息
        public static async Task<WebAPIResponse> UpdateUserInfo(string uuid, string nickName, Gender gender, DateTime birth, string address)
        {
            // Because this goes through Login, a reply that carries the user record replaces the
            // stored profile and starts the background refresh.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/updateUserInfo");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", uuid);
            request.AddParameter("nick_name", nickName);
            request.AddParameter("user_gender", (int)gender);
            // Milliseconds divided by 1000 gives whole seconds, the same unit that Login reads
            // back from user_birth through ConvertSecondsToDateTime.
            request.AddParameter("user_birth", ConvertToMilliseconds(birth) / 1000);
            request.AddParameter("user_address", address);
            return await Login(client, request);
        }

        // 获取状态值
        public static async Task<WebAPIResponse> GetFactorStatus(string uuid)
        {
            RestClient client = new RestClient(IXSATRO__APP_URI + "/scheme/getFactorStatus");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("uuid", uuid);
            return await AccessWebAPIAsync<object>(client, request);
        }

        public static async Task<WebAPIResponse> GetSleepAudio()
        {
            RestClient client = new RestClient(IXSATRO__APP_URI + "/scheme/getSleepAudio");
            RestRequest request = new RestRequest(Method.GET);

            return await AccessWebAPIAsync<GetSleepAudioResp>(client, request);
        }

        /// <summary>
        /// Null or 0 returns default(DateTime). Other values are added to an Unspecified-kind 1970
        /// start, which ToLocalTime treats as UTC. Example: 86,400,000 ms gives one day after the
        /// start, shown in local time.
        /// </summary>
        public static DateTime ConvertMillisecondsToDateTime(long? milliseconds)
        {
            if (!milliseconds.HasValue || milliseconds == 0)
            {
                return default;
            }

            DateTime time = new DateTime(1970, 1, 1);
            time = time.AddMilliseconds(milliseconds.Value);
            return time.ToLocalTime();
        }

        /// <summary>
        /// Same rules as the millisecond version, but in seconds. Example: 3600 gives one hour
        /// after the start, in local time; 0 or null gives default(DateTime).
        /// </summary>
        public static DateTime ConvertSecondsToDateTime(long? seconds)
        {
            if (!seconds.HasValue || seconds == 0)
            {
                return default;
            }

            DateTime time = new DateTime(1970, 1, 1);
            time = time.AddSeconds(seconds.Value);
            return time.ToLocalTime();
        }

        /// <summary>
        /// Converts to UTC, subtracts a fixed tick count, and divides by 10,000 ticks per
        /// millisecond. Integer division drops any part below a millisecond.
        /// </summary>
        public static long ConvertToMilliseconds(DateTime dateTime)
        {
            var ticks = (dateTime.ToUniversalTime().Ticks - 621355968000000000);
            return ticks / 10000;
        }

        public static async Task<WebAPIResponse> BindBracelet(string uuid, string braceletId)
        {
            // Sends only the user and bracelet id, and returns no typed payload.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/bindBracelet");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", uuid);
            request.AddParameter("bracelet_id", braceletId);
            return await AccessWebAPIAsync<object>(client, request);
        }

        public static async Task<WebAPIResponse> BindBracelet(string uuid, string braceletId, string macAddress, string cpu, string version)
        {
            // Sends the bracelet id with its MAC address, CPU and version to a check-and-bind
            // endpoint, and expects a BindMattressResp payload.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/checkAndBindBracelet");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", uuid);
            request.AddParameter("bracelet_id", braceletId);
            request.AddParameter("mac_address", macAddress);
            request.AddParameter("bracelet_cpu", cpu);
            request.AddParameter("version", version);
            return await AccessWebAPIAsync<BindMattressResp>(client, request);
        }

        // 提交睡眠监测数据
        public static async Task<WebAPIResponse> SubmitMonitorData(string mattressId, string startTime, int status, int heartRate, int breath, int move, int trans, List<StatusData> periodJson)
        {
            // An empty mattress id returns an empty response and sends no request.
            if (string.IsNullOrEmpty(mattressId))
            {
                return new WebAPIResponse();
            }

            RestClient client = new RestClient(IXSATRO__APP_URI + "/mattress/submitMonitorData");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("mattress_id", mattressId);
            request.AddParameter("start_time_str", startTime);
            request.AddParameter("user_status", status);
            request.AddParameter("heartrate", heartRate);
            request.AddParameter("breath", breath);
            request.AddParameter("move", move);
            request.AddParameter("trans", trans);
            // The status list is serialised to a JSON string and sent as a single form field.
            request.AddParameter("period_json", JsonConvert.SerializeObject(periodJson));

            return await AccessWebAPIAsync<SubmitMonitorDataResp>(client, request);
        }

        public static async Task<WebAPIResponse> SubmitMonitorData(string braceletID, string startTime, BRARENEX.Bracelet.State.StateParameter.Output_State output_State, string audioCollection, double heartRate, string doughnut, CALVOVIKModel calvovikModel)
        {
            // Unlike the mattress version, this reads the user from Settings and sends state
            // levels from output_State under the server's short field names, along with values
            // from calvovikModel.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/submitMonitorData");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", Settings.Instance.UUID);
            request.AddParameter("start_time_str", startTime);
            request.AddParameter("bracelet_id", braceletID);
            request.AddParameter("heart_rate", heartRate);
            request.AddParameter("oxygen", calvovikModel.BloodOxygen);
            request.AddParameter("jlbh", output_State.Rate_Of_Change_2_Level);
            request.AddParameter("plzs", output_State.Fatigue_State_2_Level);
            request.AddParameter("zzzt", output_State.Focused_Learning_State_Level);
            request.AddParameter("qxbh", output_State.Emotional_Changes_State_Level);
            request.AddParameter("context", audioCollection);
            request.AddParameter("lfNorm", calvovikModel.LFNorm);
            request.AddParameter("energy_energy_state_level", output_State.Energy_Energy_State_Level);
            request.AddParameter("doughnut", doughnut);

            return await AccessWebAPIAsync<SubmitMonitorDataResp>(client, request);
        }

        // 开始使用床垫
        public static async Task<WebAPIResponse> StartUseMattress(string uuid, string mattressId)
        {
            // An empty uuid or mattress id returns an empty response without a request.
            // StopUseMattress uses the same guard.
            if (string.IsNullOrEmpty(uuid) || string.IsNullOrEmpty(mattressId))
            {
                return new WebAPIResponse();
            }

            RestClient client = new RestClient(IXSATRO__APP_URI + "/mattress/startUseMattress");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", uuid);
            request.AddParameter("mattress_id", mattressId);

            return await AccessWebAPIAsync<object>(client, request);
        }

        // 停止使用床垫
        public static async Task<WebAPIResponse> StopUseMattress(string uuid, string mattressId)
        {
            if (string.IsNullOrEmpty(uuid) || string.IsNullOrEmpty(mattressId))
            {
                return new WebAPIResponse();
            }

            RestClient client = new RestClient(IXSATRO__APP_URI + "/mattress/stopUseMattress");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", uuid);
            request.AddParameter("mattress_id", mattressId);

            return await AccessWebAPIAsync<object>(client, request);
        }

        // 获取用户登陆二维码
        public static async Task<WebAPIResponse> GetUserQRCode()
        {
            // Called by Login in the background after a successful login. The QR code string is
            // stored only when the payload has the expected type.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/userQRcode");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("user_uuid", Settings.Instance.UUID);

            var response = await AccessWebAPIAsync<UserQRCodeResp>(client, request);

            if (response.Response is UserQRCodeResp resp)
            {
                Settings.Instance.UpdateQRCode(resp.user_qrcode);
            }
            return response;
        }

        public static async Task<WebAPIResponse> UpdateMattressDevice(string mattressId, string version)
        {
            // Reports a mattress firmware version, and keeps no typed result.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/mattress/updateMattressDevice");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("mattress_id", mattressId);
            request.AddParameter("version", version);

            return await AccessWebAPIAsync<object>(client, request);
        }

        /// <summary>
        /// 给床垫绑定折扣卷
        /// </summary>
        /// <param name="mattressId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static async Task<WebAPIResponse> UseMattressCoupon(string mattressId, string userId)
        {
            // Binds a coupon to the mattress for the given user, and keeps no typed result.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/mattress/useMattressCoupon");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("mattress_id", mattressId);
            request.AddParameter("user_uuid", userId);

            var response = await AccessWebAPIAsync<object>(client, request);
            return response;
        }

        //检查上机时间是否已经用完
        public static async Task<WebAPIResponse> CheckFree(string uuid)
        {
            // Returns no typed payload, so callers read the outcome from Code and Message.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/login/checkFree");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("uuid", uuid);
            var response = await AccessWebAPIAsync<object>(client, request);
            return response;
        }

        // 检查手环设备
        public static async Task<WebAPIResponse> CheckBraceletDevice(string braceletId, string version)
        {
            // Checks the bracelet id and version, and returns a CheckDeviceResp payload.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/checkBraceletDevice");
            RestRequest request = new RestRequest(Method.GET);
            request.AddParameter("bracelet_id", braceletId);
            request.AddParameter("version", version);
            return await AccessWebAPIAsync<CheckDeviceResp>(client, request);
        }

        // 开始使用手环
        public static async Task<WebAPIResponse> StartUseBracelet(string uuid, string braceletId)
        {
            // Unlike the mattress version, it has no guard for empty ids, so the request is always
            // sent. StopUseBracelet works the same way.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/startUseBracelet");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", uuid);
            request.AddParameter("bracelet_id", braceletId);

            return await AccessWebAPIAsync<object>(client, request);
        }

        // 停止使用手环
        public static async Task<WebAPIResponse> StopUseBracelet(string uuid, string braceletId)
        {
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/stopUseBracelet");
            RestRequest request = new RestRequest(Method.POST);
            request.AddParameter("user_uuid", uuid);
            request.AddParameter("bracelet_id", braceletId);

            return await AccessWebAPIAsync<object>(client, request);
        }

        internal static async Task<WebAPIResponse> GetBraceletState()
        {
            // Sends no parameters. The user is identified only by the session cookie attached in
            // AccessWebAPIAsync.
            RestClient client = new RestClient(IXSATRO__APP_URI + "/bracelet/getBraceletState");
            RestRequest request = new RestRequest(Method.GET);

            return await AccessWebAPIAsync<GetBraceletStateResp>(client, request);
        }
    }
}
