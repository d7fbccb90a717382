// Stands in for the app's web backend (https://www.sleepcloud.example/cloud-bracelet): the endpoints that WebAPIHelper calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CALVOVIK.Server
{
    static class Endpoints
    {
        static readonly int[] AddressCodes = { 11, 12, 21, 22, 23, 24 };
        static readonly byte[] PayKey = RandomNumberGenerator.GetBytes(32); // the stand-in merchant key
        const string AppId = "WECHAT_APP_ID", PartnerId = "1900000109";
        const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        static bool IsPhone(string p) => p != null && Regex.IsMatch(p, @"^1\d{10}$");
        static Reply BadPhone() => Reply.Fail(Codes.Error, "请输入正确的手机号码");
        static Reply NoUser() => Reply.Fail(Codes.UserName, "用户不存在");

        internal static void Map(BackendServer s)
        {
            var st = s.Store;
            const string P = BackendServer.Prefix;
            void Get(string path, bool session, Func<Call, Reply> h) => s.Api("GET", P + path, session, h);
            void Post(string path, bool session, Func<Call, Reply> h) => s.Api("POST", P + path, session, h);

            Reply LoginReply(UserRecord u, string sessionId = null)
            {
                var r = Reply.Ok(new { user = UserJson(u) });
                r.SetSession = sessionId ?? st.NewSession(u.uuid).Id;
                return r;
            }

            void RememberPhone(UserRecord u, Call c)
            {
                foreach (var k in new[] { "phone_sys", "phone_version", "phone_brand", "phone_model", "phone_imei" })
                    if (c.Has(k)) u.phone[k] = c[k];
            }

            // ---------------- login ----------------
            Get("/login/sendVcode", false, c =>
            {
                var phone = c["mobile_phone"];
                if (!IsPhone(phone)) return BadPhone();
                s.Print($"[SMS] {phone}: {st.IssueSms(phone)}");
                return Reply.Ok();
            });

            Func<Call, Reply> login = c =>
            {
                var phone = c["mobile_phone"];
                if (!string.IsNullOrEmpty(phone))
                {
                    var u = st.UserByPhone(phone);
                    if (u == null || u.password_md5 == null || !string.Equals(u.password_md5, c["password"]?.Trim(), StringComparison.OrdinalIgnoreCase))
                        return Reply.Fail(Codes.UserName, "用户名或密码错误");
                    return LoginReply(u);
                }
                if (string.IsNullOrEmpty(c["uuid"])) return Reply.Fail(Codes.UserName, "请输入用户名和密码");
                var user = st.User(c["uuid"]);
                return user == null ? NoUser() : LoginReply(user);
            };
            Get("/login/login", false, login);
            Post("/login/login", false, login); // the password login posts its form

            Get("/login/vcodelogin", false, c =>
            {
                var phone = c["mobile_phone"];
                if (!IsPhone(phone)) return BadPhone();
                if (!st.UseSms(phone, c["vcode"])) return Reply.Fail(Codes.VCode, "验证码错误");
                var u = st.UserByPhone(phone) ?? st.CreateUser(phone, phone: phone);
                RememberPhone(u, c);
                return LoginReply(u);
            });

            Post("/login/register", false, c =>
            {
                var phone = c["mobile_phone"];
                var pwd = c["password"]?.Trim();
                if (!IsPhone(phone)) return BadPhone();
                if (st.UserByPhone(phone) != null) return Reply.Fail(Codes.PhoneExist, "该手机号已注册");
                if (string.IsNullOrEmpty(pwd)) return Reply.Fail(Codes.Error, "请输入密码");
                if (!st.UseSms(phone, c["vcode"])) return Reply.Fail(Codes.VCode, "验证码错误");
                // The app's login sends MD5 lower hex; a register text that is not already one is hashed here.
                var md5 = Regex.IsMatch(pwd, "^[0-9a-fA-F]{32}$") ? pwd.ToLowerInvariant()
                    : Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(pwd))).ToLowerInvariant();
                var name = string.IsNullOrWhiteSpace(c["username"]) ? phone : c["username"].Trim();
                return LoginReply(st.CreateUser(name, phone: phone, passwordMd5: md5));
            });

            Post("/login/updateUserInfo", true, c =>
            {
                var err = c.Own(c["user_uuid"]);
                if (err != null) return err;
                var u = c.User;
                int? gender = null; long? birth = null; string nick = null, address = null;
                if (c.Has("nick_name"))
                {
                    nick = c["nick_name"]?.Trim();
                    if (nick?.Length > 20) return Reply.Fail(Codes.Error, "昵称不能超过20个字");
                }
                if (!string.IsNullOrEmpty(c["user_gender"]))
                {
                    if (!int.TryParse(c["user_gender"], out var g) || g < 0 || g > 2) return Reply.Fail(Codes.Error, "性别参数错误");
                    gender = g;
                }
                if (!string.IsNullOrEmpty(c["user_birth"]))
                {
                    if (!long.TryParse(c["user_birth"], out var b) || b < -2208988800L || b > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                        return Reply.Fail(Codes.DateFormat, "出生日期格式错误");
                    birth = b;
                }
                if (!string.IsNullOrEmpty(c["user_address"]))
                {
                    if (!int.TryParse(c["user_address"], out var a) || !AddressCodes.Contains(a)) return Reply.Fail(Codes.Error, "所在地区编码错误");
                    address = a.ToString(CultureInfo.InvariantCulture);
                }
                if (c.Has("nick_name")) u.nick_name = nick;
                if (gender.HasValue) u.user_gender = gender;
                if (birth.HasValue) u.user_birth = birth;
                if (address != null) u.user_location = address;   // sent as user_address, read back as user_location
                return LoginReply(u, c.SessionId);
            });

            Get("/login/userQRcode", false, c =>
            {
                var u = st.User(c["user_uuid"]);
                return u == null ? NoUser() : Reply.Ok(new { user_qrcode = u.qrcode });
            });

            Post("/login/bindMobilePhone", true, c =>
            {
                var err = c.Own(c["user_uuid"]);
                if (err != null) return err;
                var phone = c["mobile_phone"];
                if (!IsPhone(phone)) return BadPhone();
                if (!st.UseSms(phone, c["vcode"])) return Reply.Fail(Codes.VCode, "验证码错误");
                var other = st.UserByPhone(phone);
                if (other != null && other.uuid != c.User.uuid)
                {
                    st.MergeGrants[c.SessionId] = (other.uuid, c.User.uuid);
                    return Reply.Fail(Codes.ExistMobilePhone, "该手机号已绑定其他账户", new { exist_uuid = other.uuid });
                }
                c.User.user_phone = phone;
                return Reply.Ok(new { exist_uuid = (string)null });
            });

            Post("/login/mergeAccount", true, c =>
            {
                var org = st.User(c["org_user_uuid"]);
                var src = st.User(c["src_user_uuid"]);
                if (org == null || src == null) return NoUser();
                if (org == src) return Reply.Fail(Codes.Error, "不能合并同一账户");
                if (!st.MergeGrants.TryGetValue(c.SessionId, out var g) || g != (org.uuid, src.uuid))
                    return Reply.Fail(Codes.NoPermission, "无权合并账户，请先用验证码验证该手机号");
                st.MergeGrants.Remove(c.SessionId);
                st.Merge(org, src);
                return Reply.Ok();
            });

            Get("/login/checkFree", false, c =>
            {
                var u = st.User(c["uuid"]);
                if (u == null) return NoUser();
                return u.valid_date > DateTime.UtcNow
                    ? Reply.Ok(new { valid_date = Store.Ms(u.valid_date.Value) })
                    : Reply.Fail(Codes.NeedPay, "免费时长已用完，请开通会员");
            });

            // ---------------- WeChat ----------------
            Get("/weixinapp/getAccessTokenByCode", false, c =>
            {
                var code = c["code"];
                if (string.IsNullOrEmpty(code)) return Reply.Fail(Codes.Error, "缺少微信授权码");
                if (!st.UsedWeChatCodes.Add(code)) return Reply.Fail(Codes.Error, "微信授权码已使用，请重新授权");
                var openid = "wx-openid-" + (code.StartsWith("wx-code-", StringComparison.Ordinal) ? code.Substring(8) : code);
                var u = st.UserByOpenId(openid);
                if (u == null)
                {
                    u = st.CreateUser(openid, openid: openid);
                    u.nick_name = "微信用户";
                }
                RememberPhone(u, c);
                var t = st.IssueToken(openid, u.uuid);
                return Reply.Ok(new { t.access_token, expires_in = Store.ExpiresIn, t.refresh_token, t.openid, unionid = (string)null, u.uuid });
            });

            Get("/weixinapp/refreshAccessToken", false, c =>
            {
                var t = st.Tokens.FirstOrDefault(x => x.refresh_token == c["refreshToken"] && !string.IsNullOrEmpty(x.refresh_token));
                if (t == null || t.openid != c["openID"] || DateTime.UtcNow - t.refresh_issued > TimeSpan.FromDays(30))
                    return Reply.Ok(new { refresh_token_timeout = "refresh_token已失效，请重新授权登录" });
                t.access_token = "wx-at-" + Store.Hex(16);
                t.issued = DateTime.UtcNow;
                return Reply.Ok(new { t.access_token, expires_in = Store.ExpiresIn, t.refresh_token, t.openid, refresh_token_timeout = (string)null });
            });

            Get("/weixinapp/getBaseAccessToken", false, c =>
            {
                if (st.BaseAccessToken == null || DateTime.UtcNow - st.BaseAccessTokenIssued > TimeSpan.FromSeconds(Store.ExpiresIn - 200))
                {
                    st.BaseAccessToken = "wx-base-" + Store.Hex(16);
                    st.BaseAccessTokenIssued = DateTime.UtcNow;
                }
                return Reply.Ok(new { success = true, base_access_token = st.BaseAccessToken });
            });

            // ---------------- membership and payment ----------------
            Get("/hcService/getUserinfo", false, c =>
            {
                var u = st.User(c["user_uuid"]);
                return u == null ? NoUser() : Reply.Ok(new { eUser = new { u.uuid, valid_date = u.valid_date?.ToLocalTime().ToString("yyyy-MM-dd") } });
            });

            Get("/hcService/getHcServiceList", false, c => Reply.Ok(new { priceList = st.Services.Where(x => x.validity == 1).ToList() }));

            Get("/payment/hcWxPayOrder", true, c =>
            {
                var err = c.Own(c["uuid"]);
                if (err != null) return err;
                var o = new OrderRecord
                {
                    out_trade_no = DateTime.Now.ToString("yyyyMMddHHmmss") + RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6"),
                    user_uuid = c.User.uuid, order_type = c["orderType"], app_openid = c["appOpenId"],
                    prepay_id = "wx" + Store.Hex(14), nonce = Store.Hex(16), timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
                };
                if (!string.IsNullOrEmpty(c["serviceId"]))
                {
                    var svc = int.TryParse(c["serviceId"], out var id) ? st.Services.FirstOrDefault(x => x.id == id && x.validity == 1) : null;
                    if (svc == null) return Reply.Fail(Codes.Error, "服务不存在");
                    (o.service_id, o.title, o.fee, o.days) = (svc.id, svc.title, svc.fee, svc.date);
                }
                else if (!string.IsNullOrEmpty(c["table_code"]))
                {
                    (o.table_code, o.test_id, o.title, o.fee) = (c["table_code"], c["test_id"], "每月一测：" + c["table_code"], Store.TestFee);
                }
                else return Reply.Fail(Codes.Error, "缺少服务编号");
                st.Orders[o.out_trade_no] = o;
                var signed = $"appid={AppId}&noncestr={o.nonce}&package=Sign=WXPay&partnerid={PartnerId}&prepayid={o.prepay_id}&timestamp={o.timestamp}";
                var sign = Convert.ToHexString(HMACSHA256.HashData(PayKey, Encoding.UTF8.GetBytes(signed)));
                return Reply.Ok(new
                {
                    appId = AppId, partnerid = PartnerId, prepayid = o.prepay_id, package = "Sign=WXPay", nonceStr = o.nonce,
                    timeStamp = o.timestamp, signType = "HMAC-SHA256", paySign = sign, o.out_trade_no,
                });
            });

            Get("/payment/orderQuery", false, c =>
            {
                var o = st.Orders.Values.FirstOrDefault(x => x.out_trade_no == c["out_trade_no"] || x.prepay_id == c["prepay_id"]); // prepay_id: WeChat pay's own look-up
                if (o == null)
                    return Reply.Ok(new { return_code = "SUCCESS", result_code = "FAIL", err_code = "ORDERNOTEXIST", err_code_des = "此交易订单号不存在", out_trade_no = c["out_trade_no"] });
                var paid = o.state == "SUCCESS";
                return Reply.Ok(new
                {
                    return_code = "SUCCESS", return_msg = "OK", result_code = "SUCCESS", o.out_trade_no,
                    trade_state = o.state, trade_state_desc = paid ? "支付成功" : "订单未支付",
                });
            });

            // ---------------- coupons ----------------
            Post("/coupon/getcoupons", false, c =>
            {
                var u = st.User(c["user_uuid"]);
                if (u == null) return NoUser();
                var now = Store.Ms(DateTime.UtcNow);
                IEnumerable<CouponRecord> list = st.Coupons.Where(x => x.user_uuid == u.uuid).OrderByDescending(x => x.create_date);
                if (int.TryParse(c["is_used"], out var used))
                {
                    list = list.Where(x => x.is_used == used || (used == 2 && x.is_used == 0 && x.valid_date < now));
                    if (used == 0) list = c["overdue"] == "true" || c["overdue"] == "True" ? list.Where(x => x.valid_date < now) : list.Where(x => x.valid_date >= now);
                }
                if (int.TryParse(c["page"], out var page) && page > 0)
                {
                    var size = int.TryParse(c["page_size"], out var ps) && ps > 0 ? ps : 10;
                    list = list.Skip((page - 1) * size).Take(size);
                }
                return Reply.Ok(new { coupons = list.Select(x => CouponJson(x, now)).ToList() });
            });

            Post("/coupon/useCoupon", true, c =>
            {
                var cp = st.Coupons.FirstOrDefault(x => x.coupon_code == c["coupon_code"]);
                if (cp == null) return Reply.Fail(Codes.Error, "优惠券不存在");
                if (cp.user_uuid != c.User.uuid) return Reply.Fail(Codes.NoPermission, "该优惠券不属于当前用户");
                if (cp.is_used == 1) return Reply.Fail(Codes.Error, "优惠券已使用");
                if (cp.valid_date < Store.Ms(DateTime.UtcNow)) return Reply.Fail(Codes.Error, "优惠券已过期");
                cp.is_used = 1;
                cp.update_date = Store.Ms(DateTime.UtcNow);
                if (cp.coupon_type == 2) st.ExtendValidDate(c.User, cp.free_days);
                return Reply.Ok();
            });

            // ---------------- scheme, records, updates ----------------
            Get("/scheme/getSleepScheme", false, c => st.User(c["uuid"]) == null ? NoUser()
                : Reply.Ok(new { scheme = new object[0], code = Codes.Succeed, scheme_msg = new string[0], time = 0, msg = "" }));
            Get("/scheme/getFactorStatus", false, c => st.User(c["uuid"]) == null ? NoUser() : Reply.Ok(new { factors = new object[0] }));
            Get("/scheme/getSleepAudio", false, c => Reply.Ok(new { list = "" }));

            Post("/appUserRecord/insertAppUserRecord", false, c =>
            {
                st.AppLogs.Add(("record", DateTime.UtcNow, c.Json?.GetRawText() ?? "{}"));
                return Reply.Ok();
            });
            Post("/appUserRecord/insertAppErrorLog", false, c =>
            {
                if (string.IsNullOrEmpty(c["error"])) return Reply.Fail(Codes.Error, "缺少错误信息");
                st.AppLogs.Add(("error", DateTime.UtcNow, c.Json?.GetRawText() ?? c["error"]));
                return Reply.Ok();
            });

            Get("/update/findBraceletAppUpdate", false, c => Reply.Ok(new { success = true, update = UpdateJson(st.LatestUpdate(0, null)) }));

            // ---------------- band ----------------
            Post("/bracelet/checkAndBindBracelet", true, c =>
            {
                var err = c.Own(c["user_uuid"]);
                if (err != null) return err;
                if (string.IsNullOrEmpty(c["bracelet_id"])) return Reply.Fail(Codes.Error, "缺少手环编号");
                var b = Band(st.Bands, c["bracelet_id"]);
                (b.mac, b.cpu, b.version, b.owner, b.bound) = (c["mac_address"], c["bracelet_cpu"], c["version"], c.User.uuid, DateTime.UtcNow);
                return Reply.Ok(new { update = UpdateJson(st.LatestUpdate(1, b.version)), coupon_used = false });
            });

            Post("/bracelet/bindBracelet", true, c =>
            {
                var err = c.Own(c["user_uuid"]);
                if (err != null) return err;
                if (string.IsNullOrEmpty(c["bracelet_id"])) return Reply.Fail(Codes.Error, "缺少手环编号");
                var b = Band(st.Bands, c["bracelet_id"]);
                (b.owner, b.bound) = (c.User.uuid, DateTime.UtcNow);
                return Reply.Ok();
            });

            Get("/bracelet/checkBraceletDevice", false, c =>
            {
                if (st.Bands.TryGetValue(c["bracelet_id"] ?? "", out var b) && !string.IsNullOrEmpty(c["version"]))
                    (b.version, b.updated) = (c["version"], DateTime.UtcNow);
                return Reply.Ok(new { update = UpdateJson(st.LatestUpdate(1, c["version"] ?? "")) });
            });

            Get("/bracelet/getBraceletState", false, c => Reply.Ok(new { list = st.BraceletStateList }));

            Post("/bracelet/startUseBracelet", true, c => UseDevice(c, st.Bands, true));
            Post("/bracelet/stopUseBracelet", true, c => UseDevice(c, st.Bands, false));

            Post("/bracelet/submitMonitorData", true, c =>
            {
                var err = c.Own(c["user_uuid"]);
                return err ?? SubmitMonitor(st, c, "bracelet", c["bracelet_id"]);
            });

            Post("/bracelet/submitBraceletData", true, c =>
            {
                if (c.Json?.ValueKind != JsonValueKind.Object) return Reply.Fail(Codes.Error, "请求体应为 JSON 报告");
                var err = c.Own(c["user_uuid"]);
                if (err != null) return err;
                if (string.IsNullOrEmpty(c["bracelet_id"])) return Reply.Fail(Codes.Error, "缺少手环编号");
                if (!TryTime(c.Json.Value, "start_time", out var start) || !TryTime(c.Json.Value, "end_time", out var end))
                    return Reply.Fail(Codes.DateFormat, "报告时间格式错误");
                long.TryParse(c["Id"], out var clientId);
                var same = st.Reports.Values.FirstOrDefault(r => r.user_uuid == c.User.uuid && r.bracelet_id == c["bracelet_id"] && r.client_id == clientId && r.start_time == start);
                if (same != null)
                {
                    (same.end_time, same.body) = (end, c.Json.Value);   // the same row sent again: the newer copy wins
                    return Reply.Ok(new { same.report_id });
                }
                var rec = new ReportRecord { report_id = st.NextReportId(), client_id = clientId, user_uuid = c.User.uuid, bracelet_id = c["bracelet_id"], start_time = start, end_time = end, body = c.Json.Value };
                st.Reports[rec.report_id] = rec;
                return Reply.Ok(new { rec.report_id });
            });

            Post("/bracelet/submitBraceletFile", true, c =>
            {
                if (!long.TryParse(c["report_id"], out var id) || !st.Reports.TryGetValue(id, out var r)) return Reply.Fail(Codes.Error, "报告不存在");
                if (r.user_uuid != c.User.uuid) return Reply.Fail(Codes.NoPermission, "无权操作其他用户的数据");
                if (c.Files == null || c.Files.Count == 0) return Reply.Fail(Codes.Error, "没有上传文件");
                foreach (var f in c.Files) r.files.Add(new ReportFile { field = f.Name, name = f.FileName, size = f.Length });
                return Reply.Ok(new { r.report_id, files = c.Files.Count });
            });

            // ---------------- mattress (older device calls) ----------------
            Post("/mattress/updateMattressDevice", false, c =>
            {
                if (string.IsNullOrEmpty(c["mattress_id"])) return Reply.Fail(Codes.Error, "缺少设备编号");
                var d = st.Bands.TryGetValue(c["mattress_id"], out var band) ? band : Band(st.Mattresses, c["mattress_id"]);
                (d.version, d.updated) = (c["version"], DateTime.UtcNow);
                return Reply.Ok();
            });
            Post("/mattress/submitMonitorData", false, c => SubmitMonitor(st, c, "mattress", c["mattress_id"]));
            Post("/mattress/startUseMattress", true, c => UseDevice(c, st.Mattresses, true, "mattress_id"));
            Post("/mattress/stopUseMattress", true, c => UseDevice(c, st.Mattresses, false, "mattress_id"));
            Post("/mattress/useMattressCoupon", true, c =>
            {
                var err = c.Own(c["user_uuid"]);
                if (err != null) return err;
                return st.Mattresses.ContainsKey(c["mattress_id"] ?? "") ? Reply.Fail(Codes.Error, "该床垫没有可用的优惠券") : Reply.Fail(Codes.Error, "床垫不存在");
            });
        }

        static DeviceRecord Band(Dictionary<string, DeviceRecord> d, string id)
        {
            if (!d.TryGetValue(id, out var b)) d[id] = b = new DeviceRecord { id = id };
            return b;
        }

        static Reply UseDevice(Call c, Dictionary<string, DeviceRecord> devices, bool start, string idField = "bracelet_id")
        {
            var err = c.Own(c["user_uuid"]);
            if (err != null) return err;
            if (!devices.TryGetValue(c[idField] ?? "", out var d)) return Reply.Fail(Codes.Error, "设备未绑定");
            if (d.owner != null && d.owner != c.User.uuid) return Reply.Fail(Codes.NoPermission, "该设备未绑定到当前用户");
            if (start) (d.in_use_by, d.use_started) = (c.User.uuid, DateTime.UtcNow);
            else
            {
                if (d.use_started.HasValue) d.used_seconds += (DateTime.UtcNow - d.use_started.Value).TotalSeconds;
                (d.in_use_by, d.use_started) = (null, null);
            }
            return Reply.Ok(new { in_use = start, used_seconds = (long)d.used_seconds });
        }

        static Reply SubmitMonitor(Store st, Call c, string kind, string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId)) return Reply.Fail(Codes.Error, "缺少设备编号");
            if (!DateTime.TryParseExact(c["start_time_str"], TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var start))
                return Reply.Fail(Codes.DateFormat, "开始时间格式应为 " + TimeFormat);
            st.Monitor.Add(new MonitorRecord
            {
                kind = kind, user_uuid = c.User?.uuid ?? c["user_uuid"], device_id = deviceId, start_time_str = c["start_time_str"],
                fields = new Dictionary<string, string>(c.Fields),
            });
            return Reply.Ok(new { duration = (int)Math.Max(0, (DateTime.Now - start).TotalSeconds) });
        }

        static bool TryTime(JsonElement o, string name, out DateTime utc)
        {
            utc = default;
            if (!o.TryGetProperty(name, out var v)) return false;
            if (v.ValueKind == JsonValueKind.Number && v.TryGetInt64(out var ms)) { utc = DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime; return true; }
            if (v.ValueKind != JsonValueKind.String) return false;
            var text = v.GetString();
            var m = Regex.Match(text ?? "", @"^/Date\((-?\d+)[^)]*\)/$");
            if (m.Success) { utc = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(m.Groups[1].Value)).UtcDateTime; return true; }
            if (!DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var t)) return false;
            utc = t.UtcDateTime;
            return true;
        }

        internal static Dictionary<string, object> UserJson(UserRecord u)
        {
            var now = DateTime.UtcNow;
            int? age = null;
            if (u.user_birth.HasValue)
            {
                var b = DateTimeOffset.FromUnixTimeSeconds(u.user_birth.Value).LocalDateTime.Date;
                var today = DateTime.Today;
                age = today.Year - b.Year - (today < b.AddYears(today.Year - b.Year) ? 1 : 0);
            }
            return new Dictionary<string, object>
            {
                ["uuid"] = u.uuid, ["user_name"] = u.user_name, ["nick_name"] = u.nick_name, ["user_logo"] = u.user_logo,
                ["user_gender"] = u.user_gender, ["user_birth"] = u.user_birth, ["user_phone"] = u.user_phone,
                ["user_location"] = u.user_location, ["user_education"] = u.user_education, ["app_openid"] = u.app_openid,
                ["bind_account"] = u.user_phone ?? u.app_openid, ["channel_id"] = u.qrcode, ["enabled"] = true,
                ["create_date"] = Store.Ms(u.created), ["createDate"] = Store.Ms(u.created), ["age"] = age,
                // 1 体验用户, 2 到期用户, 3 会员用户
                ["permission"] = u.valid_date == null ? 1 : u.valid_date > now ? 3 : 2,
                ["valid_date"] = u.valid_date.HasValue ? Store.Ms(u.valid_date.Value) : (long?)null,
            };
        }

        internal static object CouponJson(CouponRecord x, long nowMs) => new
        {
            x.id, x.coupon_type, x.coupon_code, x.value_fee, x.free_days, x.permission_type, x.valid_date, x.user_phone, x.user_uuid,
            is_used = x.is_used == 0 && x.valid_date < nowMs ? 2 : x.is_used,
            x.channel_id, x.memo, x.activity_id, x.create_date, x.update_date,
        };

        internal static object UpdateJson(UpdateRecord u) => u == null ? null : new
        {
            u.id, u.device_code, u.tenant_type, u.update_type, u.memo, u.date, u.enabled, u.version, u.url, u.is_force,
        };
    }

    /// <summary>
    /// Calls that only a test's own code makes (the app never calls them), served only by a server that a test
    /// started in-process: they stand in for the payment notification from WeChat and for the operators' back office
    /// (coupons, update records).
    /// </summary>
    static class TestOnly
    {
        internal static void Map(BackendServer s)
        {
            var st = s.Store;
            void Test(string verb, string path, Func<Call, Reply> h) =>
                s.Api(verb, path, false, c => c.Http.Connection.RemoteIpAddress is IPAddress ip && IPAddress.IsLoopback(ip)
                    ? h(c) : Reply.Fail(Codes.NoPermission, "仅限本机测试调用"));

            // WeChat's payment notification: marks the order paid; the buyer's valid_date extends by the service's days (once).
            Test("GET", "/test/markPaid", c =>
            {
                if (!st.Orders.TryGetValue(c["out_trade_no"] ?? "", out var o)) return Reply.Fail(Codes.Error, "订单不存在");
                var u = st.User(o.user_uuid);
                if (o.state != "SUCCESS")
                {
                    (o.state, o.paid) = ("SUCCESS", DateTime.UtcNow);
                    if (u != null) st.ExtendValidDate(u, o.days);
                }
                return Reply.Ok(new { o.out_trade_no, trade_state = o.state, valid_date = u?.valid_date?.ToLocalTime().ToString("yyyy-MM-dd") });
            });

            // Gives a user a coupon: free_days > 0 → exchange coupon (type 2), else cash coupon (type 1) of value_fee.
            Test("GET", "/test/addCoupon", c =>
            {
                var u = st.User(c["user_uuid"]);
                if (u == null) return Reply.Fail(Codes.UserName, "用户不存在");
                int.TryParse(c["free_days"], out var days);
                double.TryParse(c["value_fee"], NumberStyles.Float, CultureInfo.InvariantCulture, out var fee);
                var validDays = int.TryParse(c["valid_days"], out var vd) ? vd : 30;
                var now = DateTime.UtcNow;
                var cp = new CouponRecord
                {
                    id = st.NextCouponId(), coupon_type = days > 0 ? 2 : 1, coupon_code = "CP" + Store.Hex(4).ToUpperInvariant(),
                    value_fee = fee, free_days = days, user_uuid = u.uuid, user_phone = u.user_phone, memo = c["memo"] ?? "",
                    valid_date = Store.Ms(now.AddDays(validDays)), create_date = Store.Ms(now),
                };
                st.Coupons.Add(cp);
                return Reply.Ok(Endpoints.CouponJson(cp, Store.Ms(now)));
            });

            // Publishes an update record: kind=app|firmware, version, memo, is_force, and either url=... or uploaded
            // file(s) (multipart), which the server then serves under /files/<id>/<name> (';'-joined in url, as DUH reads it).
            Test("POST", "/test/addUpdate", c =>
            {
                if (string.IsNullOrEmpty(c["version"])) return Reply.Fail(Codes.Error, "缺少版本号");
                var files = new List<(string, byte[])>();
                foreach (var f in c.Files ?? (IEnumerable<IFormFile>)Array.Empty<IFormFile>())
                {
                    using var ms = new MemoryStream();
                    f.CopyTo(ms);
                    files.Add((Path.GetFileName(f.FileName), ms.ToArray()));
                }
                var u = st.Publish(new UpdateRecord
                {
                    update_type = c["kind"] == "firmware" ? 1 : 0, version = c["version"], memo = c["memo"] ?? "",
                    device_code = c["device_code"], is_force = c["is_force"] == "1" || c["is_force"] == "true" ? 1 : 0, url = c["url"],
                }, $"{c.Http.Request.Scheme}://{c.Http.Request.Host}/", files);
                if (string.IsNullOrEmpty(u.url)) return Reply.Fail(Codes.Error, "缺少下载地址或文件");
                return Reply.Ok(Endpoints.UpdateJson(u));
            });
        }
    }
}
