// Stands in for the app's web backend (https://www.sleepcloud.example/): hosting, envelope, sessions, console lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CALVOVIK.Server
{
    /// <summary>The envelope the app reads: <c>{code, msg, data}</c> (RespBase&lt;T&gt;).</summary>
    public sealed class Reply
    {
        public int Code;
        public string Msg;
        public object Data;
        /// <summary>When set, the reply carries <c>Set-Cookie: JSESSIONID=&lt;id&gt;; Path=/</c>.</summary>
        public string SetSession;

        public static Reply Ok(object data = null) => new Reply { Code = Codes.Succeed, Msg = "操作成功", Data = data };
        public static Reply Fail(int code, string msg, object data = null) => new Reply { Code = code, Msg = msg, Data = data };
    }

    /// <summary>The codes of WebAPIHelper (WAH:45-67).</summary>
    public static class Codes
    {
        public const int Error = 0, Succeed = 1, NoLogin = -1, KickOut = -2, VCode = -3, UserName = -4, PhoneExist = -5,
            DateFormat = -7, NoPermission = -9, NeedPay = -10, ExistMobilePhone = -12;
    }

    /// <summary>One request as the handlers see it: its fields (query, form, top-level JSON), files, JSON body and session.</summary>
    public sealed class Call
    {
        public HttpContext Http;
        public Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.Ordinal);
        public IFormFileCollection Files;
        public JsonElement? Json;
        public string SessionId;
        public UserRecord User;

        public string this[string name] => Fields.TryGetValue(name, out var v) ? v : null;
        public bool Has(string name) => Fields.ContainsKey(name);

        /// <summary>Null when the session user may act for <paramref name="uuid"/>, else the error reply.</summary>
        public Reply Own(string uuid)
        {
            if (string.IsNullOrEmpty(uuid)) return Reply.Fail(Codes.Error, "缺少用户标识");
            return uuid == User.uuid ? null : Reply.Fail(Codes.NoPermission, "无权操作其他用户的数据");
        }

        internal static async Task<Call> ReadAsync(HttpContext ctx)
        {
            var c = new Call { Http = ctx };
            foreach (var q in ctx.Request.Query) c.Fields[q.Key] = q.Value.ToString();
            var type = ctx.Request.ContentType ?? "";
            if (ctx.Request.HasFormContentType)
            {
                var form = await ctx.Request.ReadFormAsync();
                foreach (var f in form) c.Fields[f.Key] = f.Value.ToString();
                c.Files = form.Files;
            }
            else if (type.Contains("json", StringComparison.OrdinalIgnoreCase))
            {
                using var doc = await JsonDocument.ParseAsync(ctx.Request.Body);
                c.Json = doc.RootElement.Clone();
                if (c.Json.Value.ValueKind == JsonValueKind.Object)
                    foreach (var p in c.Json.Value.EnumerateObject())
                        c.Fields[p.Name] = p.Value.ValueKind switch
                        {
                            JsonValueKind.String => p.Value.GetString(),
                            JsonValueKind.Null => null,
                            _ => p.Value.GetRawText(),
                        };
            }
            c.SessionId = ctx.Request.Cookies.TryGetValue("JSESSIONID", out var sid) && !string.IsNullOrEmpty(sid) ? sid : null;
            return c;
        }
    }

    /// <summary>
    /// The replacement web backend. Start with <see cref="StartAsync"/>; the app's base address becomes <see cref="BaseAddress"/>
    /// and its calls go to <c>BaseAddress + "cloud-bracelet/&lt;path&gt;"</c>.
    /// </summary>
    public sealed class BackendServer : IDisposable, IAsyncDisposable
    {
        public const string Prefix = "/cloud-bracelet";

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,                          // exact names: user_name, report_id, ...
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, // Chinese text stays readable on curl
            IncludeFields = true,
        };

        readonly WebApplication _app;
        readonly TextWriter _console;
        int _stopped;

        /// <summary>Base address with a trailing slash, e.g. <c>http://127.0.0.1:5080/</c>.</summary>
        public string BaseAddress { get; private set; }
        /// <summary>The server's data. Tests may read it through <see cref="Store.Read{T}"/>.</summary>
        public Store Store { get; }
        /// <summary>Completes when the host is asked to stop (Ctrl+C, SIGTERM, or <see cref="StopAsync"/>).</summary>
        public Task Stopping { get; }

        BackendServer(WebApplication app, Store store, TextWriter console)
        {
            _app = app;
            Store = store;
            _console = console;
            var tcs = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            app.Lifetime.ApplicationStopping.Register(() => tcs.TrySetResult());
            Stopping = tcs.Task;
        }

        /// <summary>
        /// Starts the server on a loopback URL (port 0 picks a free port). <paramref name="testCalls"/>: also serve the
        /// /test/... calls (mark an order paid, add a coupon or an update) — only tests' own in-process servers do.
        /// </summary>
        public static async Task<BackendServer> StartAsync(string url = "http://127.0.0.1:0", TextWriter console = null, bool testCalls = false)
        {
            var endPoint = LoopbackEndPoint(url);
            console = TextWriter.Synchronized(console ?? TextWriter.Null);
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
            {
                Args = Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(o =>
            {
                o.Listen(endPoint);
                o.Limits.MaxRequestBodySize = 256L * 1024 * 1024;
            });
            var app = builder.Build();
            var server = new BackendServer(app, new Store(), console);
            app.Use(async (ctx, next) =>
            {
                try { await next(); }
                catch (Exception e) when (!ctx.Response.HasStarted)
                {
                    await server.WriteAsync(ctx, Reply.Fail(Codes.Error, "请求无法处理：" + e.Message));
                }
                var line = ctx.Items.TryGetValue("code", out var code)
                    ? $"[HTTP] {ctx.Request.Method} {ctx.Request.Path} -> {code}" + (ctx.Items["msg"] is string m && (int)code != Codes.Succeed ? " " + m : "")
                    : $"[HTTP] {ctx.Request.Method} {ctx.Request.Path} -> HTTP {ctx.Response.StatusCode}";
                console.WriteLine(line);
            });
            Endpoints.Map(server);
            if (testCalls)
                TestOnly.Map(server);
            Pages.Map(app, server.Store);
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            server.BaseAddress = address.TrimEnd('/') + "/";
            console.WriteLine($"[Server] web backend stand-in listening on {server.BaseAddress} (API under {server.BaseAddress}cloud-bracelet/)");
            return server;
        }

        static IPEndPoint LoopbackEndPoint(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.Scheme != "http")
                throw new ArgumentException($"not an http URL: {url}");
            var host = uri.Host.Trim('[', ']');
            IPAddress ip = host == "localhost" ? IPAddress.Loopback : IPAddress.TryParse(host, out var a) ? a : null;
            if (ip == null || !IPAddress.IsLoopback(ip))
                throw new ArgumentException($"loopback only (127.0.0.1, [::1] or localhost): {url}");
            return new IPEndPoint(ip, uri.Port);
        }

        /// <summary>Maps one JSON endpoint. <paramref name="session"/>: the call needs a valid JSESSIONID (else code -1).</summary>
        internal void Api(string verb, string path, bool session, Func<Call, Reply> handler)
        {
            _app.MapMethods(path, new[] { verb }, async (HttpContext ctx) =>
            {
                var call = await Call.ReadAsync(ctx);
                Reply reply;
                lock (Store.Sync)
                {
                    reply = (session ? CheckSession(call) : null) ?? handler(call);
                }
                await WriteAsync(ctx, reply);
            });
        }

        Reply CheckSession(Call c)
        {
            if (c.SessionId == null || !Store.Sessions.TryGetValue(c.SessionId, out var s))
                return Reply.Fail(Codes.NoLogin, "未登录");
            if (s.KickedReason != null)
                return Reply.Fail(Codes.KickOut, s.KickedReason);
            if (!Store.Users.TryGetValue(s.Uuid, out c.User))
                return Reply.Fail(Codes.NoLogin, "未登录");
            s.LastSeen = DateTime.UtcNow;
            return null;
        }

        internal async Task WriteAsync(HttpContext ctx, Reply r)
        {
            ctx.Items["code"] = r.Code;
            ctx.Items["msg"] = r.Msg;
            if (r.SetSession != null) ctx.Response.Headers.Append("Set-Cookie", $"JSESSIONID={r.SetSession}; Path=/");
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            var body = JsonSerializer.Serialize(new Dictionary<string, object> { ["code"] = r.Code, ["msg"] = r.Msg, ["data"] = r.Data }, JsonOptions);
            await ctx.Response.WriteAsync(body);
        }

        /// <summary>Writes one line on the server's console (the SMS gateway's stand-in uses it).</summary>
        public void Print(string line) => _console.WriteLine(line);

        public async Task StopAsync()
        {
            if (Interlocked.Exchange(ref _stopped, 1) != 0) return;
            await _app.StopAsync();
            await _app.DisposeAsync();
            _console.WriteLine("[Server] stopped");
        }

        public ValueTask DisposeAsync() => new ValueTask(StopAsync());

        public void Dispose() => StopAsync().GetAwaiter().GetResult();
    }

    /// <summary>The plain web pages that the app loads from the same base.</summary>
    static class Pages
    {
        const string Agreement = @"<!DOCTYPE html>
<html lang=""zh-CN""><head><meta charset=""utf-8""><title>e睡眠用户协议和隐私政策</title></head>
<body>
<h1>e睡眠用户协议和隐私政策</h1>
<p>欢迎使用e睡眠。使用本应用即表示您同意本协议。</p>
<p>我们收集您的手机号、昵称、性别、出生日期和所在地区，用于账户登录和状态评估。</p>
<p>手环采集的心率、血氧、体动和温度数据仅用于生成您的评估报告，不会提供给第三方。</p>
<p>您可以随时在“我的”页面修改个人信息或退出登录。</p>
</body></html>";

        const string Faq = @"<!DOCTYPE html>
<html lang=""zh-CN""><head><meta charset=""utf-8""><title>帮助反馈</title></head>
<body>
<h1>常见问题</h1>
<p>问：手环搜索不到怎么办？答：请确认手环已开机并靠近手机，然后在设备列表中重新搜索。</p>
<p>问：评估报告在哪里查看？答：在“历史”页查看每次评估的报告。</p>
</body></html>";

        internal static void Map(WebApplication app, Store store)
        {
            app.MapGet("/files/{id}/{name}", (string id, string name) =>
            {
                byte[] data;
                lock (store.Sync) store.Files.TryGetValue(id + "/" + name, out data);
                return data == null ? Results.NotFound() : Results.Bytes(data, "application/octet-stream", name);
            });
            app.MapGet("/vue-xm-examine/UserAgreement_calvovik.html", () => Results.Content(Agreement, "text/html; charset=utf-8"));
            app.MapGet("/vue-xm-examine/faqinfo.html", () => Results.Content(Faq, "text/html; charset=utf-8"));
            // WeChat's own web API (api.weixin.qq.com), which the app reaches through the same setting: the subscribe message,
            // answered as WeChat does ({errcode, errmsg}) for the base access token that getBaseAccessToken handed out.
            app.MapPost("/cgi-bin/message/template/subscribe", (string access_token, JsonElement body) =>
            {
                string token;
                lock (store.Sync) token = store.BaseAccessToken;
                if (string.IsNullOrEmpty(access_token) || access_token != token)
                    return Results.Json(new { errcode = 40001, errmsg = "invalid credential, access_token is invalid or not latest" });
                return body.TryGetProperty("touser", out var to) && !string.IsNullOrEmpty(to.GetString())
                    ? Results.Json(new { errcode = 0, errmsg = "ok" })
                    : Results.Json(new { errcode = 40003, errmsg = "invalid openid" });
            });
        }
    }
}
