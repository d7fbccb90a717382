using System.IO;
using System.Linq;
using System.Text;
using CALVOVIK.Server;
using Xunit;

namespace CALVOVIK.Tests.App
{
    public class BandTests
    {
        /// <summary>Readings files for <paramref name="count"/> bands in range, in the app's data folder.</summary>
        static string Bands(AppProcess app, int count)
        {
            Directory.CreateDirectory(app.DataDir);
            return string.Join(":", Enumerable.Range(1, count).Select(i =>
            {
                var file = Path.Combine(app.DataDir, $"band{i}.txt");
                File.WriteAllText(file, "# RR movement temperature SpO2 power\n400 1 36.5 98 80\n420 0 36.6 97 80\n");
                return file;
            }));
        }

        /// <summary>The back office publishes a firmware update on the server.</summary>
        static void Publish(Backend backend, string version, string firmware, bool force) =>
            backend.Publish(new UpdateRecord { update_type = 1, version = version, memo = "固件" + version, is_force = force ? 1 : 0 },
                "band.bin", Encoding.UTF8.GetBytes(firmware));

        static string DeviceList(AppProcess app)
        {
            app.Send("tap 我  的");
            return app.Send("tap 我的设备");
        }

        [Fact]
        public void TheDeviceListFindsNoBandOutOfRangeThenBindsTheOneChosenOfTwoAndShowsItAfterARestart()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            backend.LogInNewUser(app, "13800000071", "小带");
            DeviceList(app);
            app.Send("go AboutPage");
            Assert.Contains("DeviceListPage", app.Send("back"));
            var none = app.Send("tap 腕带式自主神经传感器");
            Assert.Contains("» [loading] 设备搜索中", none);
            Assert.Contains("未搜索到设备，请确认设备已开启", none);
            Assert.Equal(0, app.Quit());

            using var two = backend.NewApp(app.DataDir);
            two.Bands = Bands(app, 2);
            two.Start();
            Assert.Contains("DeviceList_Button_SleepBand_UnBind", DeviceList(two));
            var sheet = two.Send("tap 腕带式自主神经传感器");
            Assert.Contains("发现多个设备，请选择其中一个", sheet);
            Assert.Contains("TV-BAND-1", sheet);
            Assert.Contains("成功添加设备", two.Send("TV-BAND-2"));
            var bound = two.Send("screen");
            Assert.Contains("Label \"TV-BAND-2\"", bound);
            Assert.Contains("固件版本：V1.0", bound);
            var band = backend.Server.Store.Read(st => st.Bands.Values.Single());
            Assert.Matches("^[0-9A-F]{24}$", band.id);
            Assert.Equal(string.Join(":", Enumerable.Range(6, 6).Select(i => band.id.Substring(2 * i, 2))), band.mac);
            Assert.Equal(("V1.0", backend.Uuid("13800000071")), (band.version, band.owner));
            Assert.Equal(0, two.Quit());

            using var restart = backend.NewApp(app.DataDir);
            restart.Start();
            var list = DeviceList(restart);
            Assert.Contains("Label \"TV-BAND-2\"", list);
            Assert.Contains("固件版本：V1.0", list);
        }

        [Fact]
        public void BindingFlashesANewerFirmwareAndTheStartUpCheckMarksTheNextForTheUpgradeIcon()
        {
            using var backend = new Backend();
            using var app = backend.NewApp();
            app.Bands = Bands(app, 1);
            Publish(backend, "V1.1", "V1.1\nband firmware", force: false);
            backend.LogInNewUser(app, "13800000072", "小固", skipBand: false);
            Assert.Contains("? alert: 发现新固件 - 固件V1.1 [1: 升级 / 2: 暂不升级]", app.Send("tap 腕带式自主神经传感器"));
            Assert.Contains("成功添加设备", app.Send("升级"));
            Assert.Contains("固件版本：V1.1", app.Send("screen"));
            Assert.Equal("V1.1", backend.Server.Store.Read(st => st.Bands.Values.Single().version));
            Assert.Contains("POST /cloud-bracelet/mattress/updateMattressDevice -> 1", backend.Console);
            Assert.Equal(0, app.Quit());

            // a forced update that the band refuses: its firmware names no version
            Publish(backend, "V1.2", "\nbroken firmware", force: true);
            using var again = backend.NewApp(app.DataDir);
            again.Bands = app.Bands;
            again.Start();
            var list = DeviceList(again);
            Assert.Contains("固件版本：V1.1", list);
            Assert.DoesNotContain("(hidden)", AppProcess.Line(list, "#imageUpgradeMattress"));
            Assert.Contains("? alert: 发现新固件 - 固件V1.2 [升级]", again.Send("tap imageUpgradeMattress"));
            Assert.Contains("固件升级失败，升级固件失败，请重新升级", again.Send("升级"));

            // a good one, first put off, then taken; the version stays after a restart
            Publish(backend, "V1.3", "V1.3\nband firmware", force: false);
            again.Send("tap imageUpgradeMattress");
            Assert.DoesNotContain("固件升级中", again.Send("暂不升级"));
            again.Send("tap imageUpgradeMattress");
            again.Send("升级");
            Assert.EndsWith("(hidden)", AppProcess.Line(again.Send("screen"), "#imageUpgradeMattress").Trim());
            Assert.Equal(0, again.Quit());

            using var restart = backend.NewApp(app.DataDir);
            restart.Start();
            list = DeviceList(restart);
            Assert.Contains("固件版本：V1.3", list);
            Assert.EndsWith("(hidden)", AppProcess.Line(list, "#imageUpgradeMattress").Trim());
        }
    }
}
