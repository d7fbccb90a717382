using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CALVOVIK.Server;
using Xunit;

namespace CALVOVIK.Tests.App
{
    /// <summary>The state evaluation on the intervention tab with the simulated band (a report row is saved every minute).</summary>
    public class EvaluationTests
    {
        internal static string Readings(string name) => Path.Combine(AppProcess.Root, "stubs", "Band", name);

        /// <summary>A new user's login and profile, then the band in range bound from the device list; returns the main tabs.</summary>
        internal static string LogInWithBand(Backend backend, AppProcess app, string phone, string nickName)
        {
            backend.LogInNewUser(app, phone, nickName, skipBand: false);
            Assert.Contains("成功添加设备", app.Send("tap 腕带式自主神经传感器"));
            return app.Send("tap 下一步");
        }

        internal static List<JsonElement> Reports(Backend backend, string uuid) =>
            backend.Server.Store.Read(s => s.Reports.Values.Where(r => r.user_uuid == uuid).OrderBy(r => r.start_time).Select(r => r.body).ToList());

        internal static string Stop(AppProcess app)
        {
            Assert.Contains("正在进行状态评估，是否要停止？", app.Send("tap 停止评估"));
            return app.Send("确定");
        }

        static double Gauge(string screen) =>
            double.Parse(AppProcess.Line(screen, "#gaugeLFNorm").Split("value ")[1].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void ACalmAndAStrainedBandGiveDifferentResultsOnScreenAndInTheReportsAndAReportThatFailedToUploadIsSentLater()
        {
            using var backend = new Backend();
            using var relay = new Relay(backend.Server.BaseAddress);
            using var calm = backend.NewApp();
            using var strained = new AppProcess { ApiUri = relay.Address, Bands = Readings("strained-readings.txt") };
            calm.Bands = Readings("calm-readings.txt");
            LogInWithBand(backend, calm, "13800000801", "小静");
            LogInWithBand(backend, strained, "13800000802", "小急");
            foreach (var app in new[] { calm, strained })
            {
                var started = app.Send("tap 开始评估");
                Assert.Contains("» [speech] 现在开始状态模式下身心状态动态评估", started);
                Assert.Contains("Icon_Bracelet_Connected", AppProcess.Line(started, "Image ["));
                Assert.DoesNotContain("(hidden)", AppProcess.Line(started, "#btnStop"));
            }
            Thread.Sleep(TimeSpan.FromSeconds(65));

            var calmScreen = calm.Send("screen");
            var strainedScreen = strained.Send("screen");
            Assert.True(calmScreen.Split('\n').Count(l => l.Contains("» [TV-BAND-1] keep-alive")) >= 15, calmScreen);
            Assert.InRange(Gauge(calmScreen), 0, 30);
            Assert.InRange(Gauge(strainedScreen), 70, 100);
            Assert.Matches("血氧 9[89]%", AppProcess.Line(calmScreen, "血氧"));
            Assert.Matches("血氧 9[234]%", AppProcess.Line(strainedScreen, "血氧"));
            string calmUuid = backend.Uuid("13800000801"), strainedUuid = backend.Uuid("13800000802");
            var monitor = backend.Server.Store.Read(s => s.Monitor.ToList());
            Assert.Contains(monitor, m => m.user_uuid == calmUuid && double.Parse(m.fields["lfNorm"]) < 30);
            Assert.Contains(monitor, m => m.user_uuid == strainedUuid && double.Parse(m.fields["lfNorm"]) > 70);
            Assert.All(backend.Server.Store.Read(s => s.Bands.Values.ToList()), b => Assert.NotNull(b.in_use_by));

            var stopped = Stop(calm);
            Assert.Contains("» [speech] 本次状态模式身心状态评估结束", stopped);
            var idle = calm.Send("screen");
            Assert.Contains("Icon_Bracelet_Disconnected", AppProcess.Line(idle, "Image ["));
            Assert.DoesNotContain("(hidden)", AppProcess.Line(idle, "#btnStart"));
            var calmReport = Assert.Single(Reports(backend, calmUuid));
            Assert.InRange(calmReport.GetProperty("hr_avg").GetInt32(), 55, 65);
            Assert.InRange(calmReport.GetProperty("oxy").GetDouble(), 98, 99);
            Assert.True(calmReport.GetProperty("end_time").GetDateTime() - calmReport.GetProperty("start_time").GetDateTime() > TimeSpan.FromSeconds(60));
            Assert.Contains("POST /cloud-bracelet/bracelet/stopUseBracelet -> 1", backend.Console);
            Assert.Contains("» web view hybridWebView reloads https://reports.example/report/index.html?uuid=" + calmUuid, calm.Send("tap 报告图表"));

            relay.Stop();                                   // the server stopped, as the app sees it
            Stop(strained);
            Assert.Contains("Upload report failed", File.ReadAllText(Path.Combine(strained.DataDir, "files", "Logs", "Error.log")));
            Assert.Empty(Reports(backend, strainedUuid));
            relay.Start();
            strained.Send("tap 开始评估");
            Stop(strained);
            var strainedReports = Reports(backend, strainedUuid);
            Assert.Equal(2, strainedReports.Count);
            Assert.InRange(strainedReports[0].GetProperty("hr_avg").GetInt32(), 95, 110);
            Assert.InRange(strainedReports[0].GetProperty("oxy").GetDouble(), 92, 94);
        }

        [Fact]
        public void AnEvaluationAfterABandChangeConnectsToTheNewBand()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            app.Bands = Readings("calm-readings.txt") + ":" + Readings("strained-readings.txt");
            backend.LogInNewUser(app, "13800000804", "小换", skipBand: false);
            Assert.Contains("发现多个设备", app.Send("tap 腕带式自主神经传感器"));
            Assert.Contains("成功添加设备", app.Send("TV-BAND-1"));
            app.Send("tap 下一步");
            Assert.Contains("» [TV-BAND-1] keep-alive", app.Send("tap 开始评估") + app.Send("wait 11"));
            Stop(app);

            app.Send("tap 我  的");
            app.Send("tap 我的设备");
            Assert.Contains("发现多个设备", app.Send("tap 腕带式自主神经传感器"));
            Assert.Contains("成功添加设备", app.Send("TV-BAND-2"));
            app.Send("back");
            app.Send("tap 状态评估");
            var again = app.Send("tap 开始评估") + app.Send("wait 11");
            Assert.Contains("» [TV-BAND-2] keep-alive", again);
            Assert.DoesNotContain("[TV-BAND-1]", again);
            Stop(app);
        }

        [Fact]
        public void StartingWithoutABandWithTheBandOutOfRangeOrLoggedOutSaysWhatIsMissing()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            app.Bands = Readings("calm-readings.txt");
            backend.LogInNewUser(app, "13800000803", "小无");
            Assert.Contains("» [toast] 请先添加手环", app.Send("tap 开始评估"));
            app.Send("tap 我  的");
            app.Send("tap 我的设备");
            Assert.Contains("成功添加设备", app.Send("tap 腕带式自主神经传感器"));
            Assert.Equal(0, app.Quit());

            using var far = backend.NewApp(app.DataDir);        // the band bound, none in range
            far.Start();
            Assert.Contains("» [toast] 无法连接手环，请确认已打开蓝牙且手环已打开。", far.Send("tap 开始评估"));
            far.Send("tap 我  的");
            far.Send("tap 注销用户");
            far.Send("退出");
            far.Send("tap 状态评估");
            var loggedOut = far.Send("tap 开始评估");
            Assert.Contains("» [toast] 请先登录账号", loggedOut);
            Assert.Contains("LoginPage", loggedOut);
        }
    }

    /// <summary>A relay in front of the backend that the test stops and starts again: to the app, the server stopped.</summary>
    sealed class Relay : IDisposable
    {
        readonly int _target;
        readonly List<TcpClient> _open = new List<TcpClient>();
        TcpListener _listener;

        public Relay(string target)
        {
            _target = new Uri(target).Port;
            Start();
        }

        public int Port { get; private set; }

        public string Address => $"http://127.0.0.1:{Port}/";

        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _ = AcceptAsync(_listener);
        }

        async Task AcceptAsync(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    var server = new TcpClient();
                    await server.ConnectAsync(IPAddress.Loopback, _target);
                    lock (_open)
                        _open.AddRange(new[] { client, server });
                    _ = client.GetStream().CopyToAsync(server.GetStream()).ContinueWith(_ => server.Close());
                    _ = server.GetStream().CopyToAsync(client.GetStream()).ContinueWith(_ => client.Close());
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_open)
            {
                _open.ForEach(c => c.Close());
                _open.Clear();
            }
        }

        public void Dispose() => Stop();
    }

    public class EvaluationTimeTests
    {
        [Fact]
        public void TheSettingsButtonEndsARunningEvaluationFirstTheTimeChosenIsKeptOverARestartAndEndsTheNextEvaluation()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            app.Bands = EvaluationTests.Readings("calm-readings.txt");
            EvaluationTests.LogInWithBand(backend, app, "13800000804", "小时");
            app.Send("tap 开始评估");
            Assert.Contains("是否要结束脑力模式", app.Send("tap btnSettings"));
            var settings = app.Send("确定");
            Assert.Contains("» [speech] 本次状态模式身心状态评估结束", settings);
            Assert.Contains("StudyModeSettingsPage", settings);
            app.Send("tap 8小时0分钟");
            Assert.Contains("倒计时时间过短", app.Send("pick TimePicker 0/0"));
            app.Send("tap 8小时0分钟");
            Assert.Contains("\"0小时1分钟\"", app.Send("pick TimePicker 0/1"));
            app.Send("back");
            Assert.Equal(0, app.Quit());

            using var again = backend.NewApp(app.DataDir);
            again.Bands = app.Bands;
            again.Start();
            Assert.Contains("\"0小时1分钟\"", again.Send("tap btnSettings"));
            again.Send("back");
            again.Send("tap 开始评估");
            Thread.Sleep(TimeSpan.FromSeconds(66));
            var ended = again.Send("screen");
            Assert.Contains("» [speech] 本次状态模式身心状态评估结束", ended);
            Assert.DoesNotContain("(hidden)", AppProcess.Line(ended, "#btnStart"));
            var reports = EvaluationTests.Reports(backend, backend.Uuid("13800000804"));
            Assert.Equal(2, reports.Count);                 // the one ended for the settings, and this one of a minute
            Assert.Equal(TimeSpan.FromMinutes(1), reports[1].GetProperty("end_time").GetDateTime() - reports[1].GetProperty("start_time").GetDateTime());
        }
    }

    public class HistoryTests
    {
        [Fact]
        public void TheHistoryTabLoadsTheUsersReportPageReloadsItAfterAnEvaluationAndFollowsTheTheme()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            app.Bands = EvaluationTests.Readings("strained-readings.txt");
            var tabs = EvaluationTests.LogInWithBand(backend, app, "13800000805", "小史");
            var page = "https://reports.example/report/index.html?uuid=" + backend.Uuid("13800000805") + "&from=mini#/report/BraceletReport";
            Assert.Contains("» web view hybridWebView loads " + page, tabs);
            Assert.Contains("» web view hybridWebView runs script: appChangeDay()", app.Send("tap 报告图表"));
            app.Send("tap 状态评估");
            app.Send("tap 开始评估");
            EvaluationTests.Stop(app);
            var reloaded = app.Send("tap 报告图表");
            Assert.Contains("» web view hybridWebView reloads " + page, reloaded);
            app.Send("tap 状态评估");
            Assert.DoesNotContain("reloads", app.Send("tap 报告图表"));
            app.Send("tap 我  的");
            Assert.Contains("» web view hybridWebView runs script: appChangeNight()", app.Send("run AnimationCommand"));
        }
    }
}
