using Xunit;

namespace CALVOVIK.Tests.App
{
    /// <summary>The sleep settings pages, the sleep type choice and the pay order page: reached by `go` and `run`.</summary>
    public class SleepSettingsTests
    {
        [Fact]
        public void ChoosingASleepTypeOnTheInterventionTabOpensItsSettingsPage()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            backend.LogInNewUser(app, "13800000101", "小眠");

            Assert.Contains("ChooseSleepTypePage \"选择助眠方式\"", app.Send("run ChooseSleepTypeCommand"));
            Assert.Contains("AutoSleepSettingsPage \"智能助眠设置\"", app.Send("tap ChooseSleepType_Button_Auto_Light"));
            app.Send("back");
            Assert.Contains("ManualSleepSettingsPage \"普通助眠设置\"", app.Send("tap ChooseSleepType_Button_Manual_Light"));
        }

        [Fact]
        public void ManualSleepTimesArePickedCheckedAndShownAgainAfterARestart()
        {
            using var app = new AppProcess();
            app.Start();
            Assert.Contains("ManualSleepSettingsPage", app.Send("go ManualSleepSettingsPage"));
            app.Send("tap 0小时30分钟");
            Assert.Contains("倒计时时间过短", app.Send("pick 选择倒计时时间 0/0"));
            app.Send("tap 0小时30分钟");
            Assert.Contains("\"0小时45分钟\"", app.Send("pick 选择倒计时时间 0/45"));
            app.Send("back");
            Assert.Equal(0, app.Quit());

            using var restart = new AppProcess(app.DataDir);
            restart.Start();
            Assert.Contains("\"0小时45分钟\"", restart.Send("go ManualSleepSettingsPage"));
        }

        /// <summary>The alarm row's time and switch, then the countdown row's, as printed.</summary>
        static string Shown(string alarm, string alarmSwitch, string countdown, string countdownSwitch) =>
            $"\"{alarm}\" \\(tappable\\)\\s+Switch {alarmSwitch}\\s[\\s\\S]*\"{countdown}\" \\(tappable\\)\\s+Switch {countdownSwitch}\\s";

        [Fact]
        public void AutoSleepAlarmAndCountdownExcludeEachOtherAndAreShownAgainAfterARestart()
        {
            using var app = new AppProcess();
            app.Start();
            Assert.Matches(Shown("08:00", "off", "12小时0分钟", "on"), app.Send("go AutoSleepSettingsPage"));
            app.Send("tap off");
            app.Send("tap 08:00");
            var picked = app.Send("pick 选择定时结束时间 7/30");
            Assert.Matches(Shown("07:30", "on", "12小时0分钟", "off"), picked);
            app.Send("back");
            Assert.Equal(0, app.Quit());

            using var restart = new AppProcess(app.DataDir);
            restart.Start();
            Assert.Matches(Shown("07:30", "on", "12小时0分钟", "off"), restart.Send("go AutoSleepSettingsPage"));
        }

        [Fact]
        public void ThePayOrderPageOpensAndGoesBack()
        {
            using var app = new AppProcess();
            app.Start();
            Assert.Contains("PayOrderPage", app.Send("go PayOrderPage"));
            Assert.Contains("LoginPage", app.Send("back"));
        }
    }
}
