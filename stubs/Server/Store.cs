// Stands in for the app's web backend (https://www.sleepcloud.example/): the data it keeps, in memory, while it runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace CALVOVIK.Server
{
    public sealed class UserRecord
    {
        public string uuid, user_name, nick_name, user_logo, user_phone, password_md5, user_location, user_education, app_openid, qrcode;
        public int? user_gender;
        public long? user_birth;             // Unix seconds
        public DateTime? valid_date;         // UTC; membership valid until
        public DateTime created = DateTime.UtcNow;
        public Dictionary<string, string> phone = new Dictionary<string, string>(); // phone_sys, phone_version, ... of the last login
    }

    public sealed class SessionRecord
    {
        public string Id, Uuid, KickedReason;
        public DateTime Created = DateTime.UtcNow, LastSeen = DateTime.UtcNow;
    }

    public sealed class SmsCode
    {
        public string Phone, Code;
        public DateTime Expires;
        public bool Used;
        public int Failures;
    }

    public sealed class DeviceRecord
    {
        public string id, mac, cpu, version, owner, in_use_by;
        public DateTime bound, updated;
        public DateTime? use_started;
        public double used_seconds;
    }

    public sealed class ReportFile
    {
        public string field, name;
        public long size;
        public DateTime received = DateTime.UtcNow;
    }

    public sealed class ReportRecord
    {
        public long report_id, client_id;
        public string user_uuid, bracelet_id;
        public DateTime start_time, end_time, received = DateTime.UtcNow;
        public JsonElement body;             // the BraceletReport row as sent
        public List<ReportFile> files = new List<ReportFile>();
    }

    public sealed class MonitorRecord
    {
        public string kind, user_uuid, device_id, start_time_str;
        public DateTime received = DateTime.UtcNow;
        public Dictionary<string, string> fields;
    }

    public sealed class ServiceItem
    {
        public int id;
        public string type, title, memo, tag;
        public float fee, org_fee;
        public int sleep_test_num;
        public short validity;               // 1 = offered
        public long date;                    // days of membership the service gives
    }

    public sealed class OrderRecord
    {
        public string out_trade_no, user_uuid, title, order_type, table_code, test_id, app_openid, prepay_id, nonce, timestamp;
        public int service_id;
        public float fee;
        public long days;
        public string state = "NOTPAY";
        public DateTime created = DateTime.UtcNow;
        public DateTime? paid;
    }

    public sealed class CouponRecord
    {
        public long id;
        public int coupon_type;              // 1 ReduceCash, 2 Exchange
        public string coupon_code, user_phone, user_uuid, memo, channel_id, activity_id;
        public double value_fee;
        public int free_days, permission_type, is_used;
        public long valid_date, create_date, update_date; // Unix milliseconds
    }

    public sealed class UpdateRecord
    {
        public int id, update_type, is_force;    // update_type: 0 app, 1 firmware
        public string device_code, tenant_type, memo, version, url;
        public long date;
        public bool enabled = true;
    }

    public sealed class WeChatToken
    {
        public string access_token, refresh_token, openid, uuid;
        public DateTime issued = DateTime.UtcNow, refresh_issued = DateTime.UtcNow;
    }

    public sealed class Store
    {
        public readonly object Sync = new object();
        public static readonly TimeSpan SmsLife = TimeSpan.FromMinutes(5);
        public const int ExpiresIn = 7200;

        public readonly Dictionary<string, UserRecord> Users = new Dictionary<string, UserRecord>();
        public readonly Dictionary<string, SessionRecord> Sessions = new Dictionary<string, SessionRecord>();
        public readonly Dictionary<string, SmsCode> Sms = new Dictionary<string, SmsCode>();
        public readonly Dictionary<string, DeviceRecord> Bands = new Dictionary<string, DeviceRecord>();
        public readonly Dictionary<string, DeviceRecord> Mattresses = new Dictionary<string, DeviceRecord>();
        public readonly Dictionary<long, ReportRecord> Reports = new Dictionary<long, ReportRecord>();
        public readonly List<MonitorRecord> Monitor = new List<MonitorRecord>();
        public readonly Dictionary<string, OrderRecord> Orders = new Dictionary<string, OrderRecord>();
        public readonly List<CouponRecord> Coupons = new List<CouponRecord>();
        public readonly List<UpdateRecord> Updates = new List<UpdateRecord>();
        public readonly List<WeChatToken> Tokens = new List<WeChatToken>();
        public readonly HashSet<string> UsedWeChatCodes = new HashSet<string>();
        public readonly List<(string kind, DateTime received, string json)> AppLogs = new List<(string, DateTime, string)>();
        /// <summary>Session id → the merge that a verified bindMobilePhone (-12) allows it: (org, src).</summary>
        public readonly Dictionary<string, (string org, string src)> MergeGrants = new Dictionary<string, (string, string)>();
        /// <summary>Files published through /test/addUpdate, served at /files/&lt;key&gt;.</summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public string BaseAccessToken;
        public DateTime BaseAccessTokenIssued;
        /// <summary>State dictionary for /bracelet/getBraceletState ("" = the app's built-in one).</summary>
        public string BraceletStateList = "";

        /// <summary>The server's own catalogue (hcService/getHcServiceList); <c>date</c> = days.</summary>
        public readonly List<ServiceItem> Services = new List<ServiceItem>
        {
            new ServiceItem { id = 1, type = "month", title = "月度会员", memo = "30天会员服务", fee = 30f, org_fee = 45f, sleep_test_num = 4, tag = "", validity = 1, date = 30 },
            new ServiceItem { id = 2, type = "quarter", title = "季度会员", memo = "90天会员服务", fee = 78f, org_fee = 135f, sleep_test_num = 12, tag = "推荐", validity = 1, date = 90 },
            new ServiceItem { id = 3, type = "year", title = "年度会员", memo = "365天会员服务", fee = 268f, org_fee = 540f, sleep_test_num = 48, tag = "超值", validity = 1, date = 365 },
        };
        /// <summary>Price of one "每月一测" order (hcWxPayOrder with table_code); gives no membership days.</summary>
        public const float TestFee = 9.9f;

        long _nextReport = 10001, _nextCoupon = 1;
        int _nextUpdate = 1;

        /// <summary>Runs <paramref name="read"/> under the store's lock (for tests' inspection).</summary>
        public T Read<T>(Func<Store, T> read) { lock (Sync) return read(this); }

        public static string Hex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
        public static long Ms(DateTime utc) => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

        public UserRecord UserByPhone(string phone) => Users.Values.FirstOrDefault(u => u.user_phone == phone);
        public UserRecord UserByOpenId(string openid) => Users.Values.FirstOrDefault(u => u.app_openid == openid);
        public UserRecord User(string uuid) => uuid != null && Users.TryGetValue(uuid, out var u) ? u : null;

        public UserRecord CreateUser(string userName, string phone = null, string openid = null, string passwordMd5 = null)
        {
            var u = new UserRecord
            {
                uuid = Guid.NewGuid().ToString("N"), user_name = userName, user_phone = phone, app_openid = openid,
                password_md5 = passwordMd5, qrcode = "QR" + Hex(5).ToUpperInvariant(),
            };
            Users[u.uuid] = u;
            return u;
        }

        public SessionRecord NewSession(string uuid)
        {
            var s = new SessionRecord { Id = Hex(16).ToUpperInvariant(), Uuid = uuid };
            Sessions[s.Id] = s;
            return s;
        }

        /// <summary>A fresh 6-digit code for <paramref name="phone"/>, replacing any earlier one.</summary>
        public string IssueSms(string phone)
        {
            var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            Sms[phone] = new SmsCode { Phone = phone, Code = code, Expires = DateTime.UtcNow + SmsLife };
            return code;
        }

        /// <summary>True and the code spent when it is right, unexpired and unused; five wrong tries void it.</summary>
        public bool UseSms(string phone, string code)
        {
            if (phone == null || !Sms.TryGetValue(phone, out var s) || s.Used || DateTime.UtcNow > s.Expires) return false;
            if (s.Code != code?.Trim())
            {
                if (++s.Failures >= 5) s.Used = true;
                return false;
            }
            s.Used = true;
            return true;
        }

        public WeChatToken IssueToken(string openid, string uuid)
        {
            var t = new WeChatToken { access_token = "wx-at-" + Hex(16), refresh_token = "wx-rt-" + Hex(16), openid = openid, uuid = uuid };
            Tokens.Add(t);
            return t;
        }

        public void ExtendValidDate(UserRecord u, long days)
        {
            if (days <= 0) return;
            var now = DateTime.UtcNow;
            var from = u.valid_date.HasValue && u.valid_date.Value > now ? u.valid_date.Value : now;
            u.valid_date = from.AddDays(days);
        }

        public long NextReportId() => _nextReport++;
        public long NextCouponId() => _nextCoupon++;
        public int NextUpdateId() => _nextUpdate++;

        /// <summary>
        /// Publishes an update record (null when it has neither url nor files); its files are served under
        /// <c>&lt;baseAddress&gt;files/&lt;id&gt;/&lt;name&gt;</c>, ';'-joined in url, as DUH reads it.
        /// </summary>
        public UpdateRecord Publish(UpdateRecord u, string baseAddress, IEnumerable<(string Name, byte[] Data)> files)
        {
            (u.id, u.date) = (NextUpdateId(), Ms(DateTime.UtcNow));
            var urls = new List<string>();
            foreach (var (name, data) in files)
            {
                Files[$"{u.id}/{name}"] = data;
                urls.Add($"{baseAddress}files/{u.id}/{Uri.EscapeDataString(name)}");
            }
            if (urls.Count > 0) u.url = string.Join(";", urls);
            if (string.IsNullOrEmpty(u.url)) return null;
            Updates.Add(u);
            return u;
        }

        /// <summary>Moves everything of <paramref name="src"/> to <paramref name="org"/> and removes src.</summary>
        public void Merge(UserRecord org, UserRecord src)
        {
            foreach (var b in Bands.Values.Concat(Mattresses.Values))
            {
                if (b.owner == src.uuid) b.owner = org.uuid;
                if (b.in_use_by == src.uuid) b.in_use_by = org.uuid;
            }
            foreach (var r in Reports.Values.Where(r => r.user_uuid == src.uuid)) r.user_uuid = org.uuid;
            foreach (var m in Monitor.Where(m => m.user_uuid == src.uuid)) m.user_uuid = org.uuid;
            foreach (var o in Orders.Values.Where(o => o.user_uuid == src.uuid)) o.user_uuid = org.uuid;
            foreach (var c in Coupons.Where(c => c.user_uuid == src.uuid)) { c.user_uuid = org.uuid; c.user_phone = org.user_phone; }
            foreach (var t in Tokens.Where(t => t.uuid == src.uuid)) t.uuid = org.uuid;
            if (src.valid_date > (org.valid_date ?? DateTime.MinValue)) org.valid_date = src.valid_date;
            org.app_openid ??= src.app_openid;
            org.nick_name ??= src.nick_name;
            org.user_logo ??= src.user_logo;
            org.user_gender ??= src.user_gender;
            org.user_birth ??= src.user_birth;
            org.user_location ??= src.user_location;
            org.user_education ??= src.user_education;
            foreach (var s in Sessions.Values.Where(s => s.Uuid == src.uuid)) s.KickedReason = "账户已合并到其他账户，请重新登录";
            Users.Remove(src.uuid);
        }

        /// <summary>The newest enabled update of a kind that is newer than <paramref name="current"/> (any, when null).</summary>
        public UpdateRecord LatestUpdate(int updateType, string current)
        {
            var best = Updates.Where(u => u.enabled && u.update_type == updateType)
                .OrderByDescending(u => u.version, VersionComparer.Instance).ThenByDescending(u => u.id).FirstOrDefault();
            if (best == null || current == null) return best;
            return VersionComparer.Instance.Compare(best.version, current) > 0 ? best : null;
        }
    }

    /// <summary>Compares version texts by their number groups ("V1.0.10" &gt; "1.0.9").</summary>
    public sealed class VersionComparer : IComparer<string>
    {
        public static readonly VersionComparer Instance = new VersionComparer();

        public int Compare(string a, string b)
        {
            var x = Regex.Matches(a ?? "", @"\d+").Select(m => long.Parse(m.Value.Length > 18 ? m.Value[..18] : m.Value)).ToList();
            var y = Regex.Matches(b ?? "", @"\d+").Select(m => long.Parse(m.Value.Length > 18 ? m.Value[..18] : m.Value)).ToList();
            for (int i = 0; i < Math.Max(x.Count, y.Count); i++)
            {
                int c = (i < x.Count ? x[i] : 0).CompareTo(i < y.Count ? y[i] : 0);
                if (c != 0) return c;
            }
            return 0;
        }
    }
}
