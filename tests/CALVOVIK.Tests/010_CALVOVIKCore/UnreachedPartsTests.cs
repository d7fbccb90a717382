using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BRARENEX.Android.WaveCalculatorPlugin;
using BRARENEX.Device.Band.Codec;
using BRARENEX.Device.Band.Data;
using SelreLix.MindBody.Core;
using SleepInterventionSystem.Helpers;
using SleepInterventionSystem.Models;
using Xamarin.Forms.Platform.Text;
using Xunit;
using ZennoRia.Data;
using ZennoRia.ViewModels;

namespace CALVOVIK.Tests.App
{
    /// <summary>
    /// The app started in this process as the launcher starts it (MainActivity on a main thread of its own, its data in
    /// a folder of the fixture's), for the view models, controls and helpers that nothing in the app creates.
    /// </summary>
    public sealed class InProcessApp : IDisposable
    {
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "calvovik-inproc-" + Guid.NewGuid().ToString("N"));
        public StringWriter Console { get; } = new StringWriter();
        readonly Thread _main;
        volatile bool _stop;

        public InProcessApp()
        {
            Environment.SetEnvironmentVariable("CALVOVIK_DATA_DIR", DataDir);
            TextConsole.Out = TextWriter.Synchronized(Console);
            using var started = new ManualResetEventSlim();
            _main = new Thread(() =>
            {
                MainThread.Run(() => Android.App.Application.Context.StartActivity(
                    new Android.Content.Intent(Android.App.Application.Context, typeof(CALVOVIK.Droid.MainActivity))));
                started.Set();
                while (!_stop)
                    MainThread.RunFor(TimeSpan.FromMilliseconds(50));
            }) { IsBackground = true };
            _main.Start();
            started.Wait();
            Ui(() => Settings.Instance.User = new UserModel { Birth = new DateTime(1990, 5, 20), Gender = SleepInterventionSystem.Enums.Gender.Female });
        }

        /// <summary>Runs the action on the app's main thread and returns when it is done.</summary>
        public void Ui(Action action) => MainThread.SynchronizationContext.Send(_ => action(), null);

        public T Ui<T>(Func<T> func)
        {
            T result = default;
            Ui((Action)(() => result = func()));
            return result;
        }

        public void Dispose()
        {
            _stop = true;
            _main.Join();
        }
    }

    public class UnreachedPartsTests : IClassFixture<InProcessApp>
    {
        readonly InProcessApp _app;

        public UnreachedPartsTests(InProcessApp app) => _app = app;

        /// <summary>Band readings as the band sends them (physiology frames), decoded by the app's decoder: one a second.</summary>
        static List<DecodeData> BandReadings(int seconds)
        {
            var decoder = new DataDecoder();
            var readings = new List<DecodeData>();
            for (int i = 0; i < seconds; i++)
            {
                int rr = (int)Math.Round(800 + 60 * Math.Sin(2 * Math.PI * 0.25 * i)), bm = i % 7;
                var frame = new List<byte> { 0xAA, 0x55, 0x00, (byte)bm, 0, (byte)(bm + 1), 0, (byte)(bm + 2), 0, (byte)(bm + 3), 0x01, 0x6D, 0,
                    (byte)(bm % 4), (byte)(rr >> 8), (byte)rr, 98, 0, 0, (byte)(bm + 4), 0, 80 };
                frame.Add(frame.Aggregate((byte)0, (s, b) => (byte)(s ^ b)));
                readings.Add((DecodeData)decoder.Decode(frame.ToArray()));
            }
            return readings;
        }

        /// <summary>The element of that x:Name in the control's tree.</summary>
        static T Named<T>(Xamarin.Forms.Element root, string name) where T : Xamarin.Forms.Element =>
            root.StyleId == name ? (T)root : root.LogicalChildren.Select(c => Named<T>(c, name)).FirstOrDefault(e => e != null);

        static SleepBandDecodeData SleepBandData(DecodeData d) => new SleepBandDecodeData
        {
            HeartRate = d.HeartRate, HeartBeatInterphase = d.HeartBeatInterphase, Power = d.Power, BodyMovementLevel = d.BodyMovementLevel,
            BodyMovementCollection = d.BodyMovementCollection.Select(b => (double)b).ToList(), BodyMovementRawDataCollection = d.BodyMovementCollection,
        };

        [Fact]
        public void ZennoRiaTakesBandReadingsIntoHrvAndGivesTheNervousBalance()
        {
            var controller = new CALVOVIK.Tests.MindReading.MindReadingTests.ManualController();
            var vm = _app.Ui(() => new ZennoRiaViewModel(controller));
            int received = 0;
            vm.DataReceived += (s, e) => received++;
            _app.Ui(() =>
            {
                vm.Start();
                foreach (var reading in BandReadings(120))
                {
                    vm.AddData(SleepBandData(reading));
                    controller.Tick();
                }
            });
            Assert.True(received > 0);
            Assert.True(vm.CESViewModel.HRVViewModel.InnerModel.MeanRate > 70);
            Assert.True(vm.Model.IsStarted);

            _app.Ui(() =>
            {
                vm.Update(float.NaN, 2f, TimeSpan.FromMinutes(2), true);
                vm.Update(120f, 0.5f, TimeSpan.FromMinutes(3), false);   // before the first point is drawn
            });
            _app.Ui(() => { });
            Assert.Equal(100f, vm.Model.LFn);
            Assert.Equal(MindReadingBand.Enums.NervousStatus.Parasympathy, vm.Model.Status);
            Assert.Equal(new[] { 0.0, double.NaN }, vm.Model.LFnCollection.Select(p => p.YValue));
            Assert.Equal(new[] { 0.0, 50.0 }, vm.Model.LFnAvgCollection.Select(p => p.YValue));
            Assert.Equal(new[] { 2.0, 3.0 }, vm.Model.LFnCollection.Select(p => (p.Time - vm.Model.OriginalTime).TotalMinutes));
            _app.Ui(() => vm.Stop());
            Assert.False(vm.Model.IsStarted);
        }

        [Fact]
        public void EnergyHandsTheStateAssessmentsOutputToItsModel()
        {
            var vm = new EnergyViewModel { Mode = ZennoRia.Enums.EnergyMode.Study };
            _app.Ui(() => vm.Start());
            Assert.Null(vm.Model.Focused_Learning_State);
            var updated = new ManualResetEventSlim();
            vm.Model.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(vm.Model.Emotional_Changes_State_Level)) updated.Set(); };
            vm.Update(new ZennoRia.Models.ZennoRiaModel { LFn = 55 }, new SelreLix.MindBody.MindReading.Model.MindReadingModel(),
                new ZennoRia.Models.FatigueModel(), Enumerable.Repeat(1.0, 50).ToList(), Enumerable.Repeat(70.0, 10).ToList());
            Assert.True(updated.Wait(TimeSpan.FromSeconds(10)), "no state");
            Assert.Equal(-1, vm.Model.Focused_Learning_State_Level);   // not yet assessed in the first tick
            Assert.NotNull(vm.Model.Focused_Learning_State);
        }

        [Fact]
        public void SleepViewModelCollectsBodyMovementAndHandsMinutesToTheSleepAssessment()
        {
            var vm = new SleepViewModel();
            var stages = new List<int>();
            vm.SleepChanged += (s, e) => { lock (stages) stages.Add(e.SleepStages); };
            _app.Ui(() => vm.Start());
            Tuple<double[], List<double>, List<double>> avg = null;
            var readings = BandReadings(70);
            for (int second = 0; second < 70; second++)
            {
                _app.Ui(() => vm.AddData(SleepBandData(readings[second])));
                var bm = vm.Update(TimeSpan.FromSeconds(second + 1));
                Assert.Equal(5, bm.Count);
                vm.UpdateBMLevel(TimeSpan.FromHours(22), TimeSpan.FromSeconds(second + 1));
                avg = vm.UpdateBMAvg(TimeSpan.FromSeconds(second + 1), 50, true) ?? avg;
            }
            Assert.Equal(5, avg.Item1.Length);
            Assert.Equal(80, vm.Model.Power);
            Assert.True(SpinWait.SpinUntil(() => { lock (stages) return stages.Count > 0; }, TimeSpan.FromSeconds(10)), "no sleep stage");
            _app.Ui(() => vm.Stop());
        }

        [Fact]
        public void FatigueScreensHrvIntoFatigueLevels()
        {
            var vm = new FatigueViewModel(new WaveCalculator());
            _app.Ui(() => vm.Start());
            var controller = new CALVOVIK.Tests.MindReading.MindReadingTests.ManualController();
            var hrv = new SelreLix.MindBody.MindReading.ViewModel.MindReadingViewModel(controller);
            hrv.HRVViewModel.HRVDataUpdated += (s, e) => vm.AddHRV(hrv.HRVViewModel.InnerModel, true);
            hrv.Start();
            foreach (var reading in BandReadings(60))
            {
                hrv.AddData(SleepBandData(reading));
                controller.Tick();
            }
            Assert.True(SpinWait.SpinUntil(() => vm.Model.VisualFatigue != null, TimeSpan.FromSeconds(10)), "no screening");
        }

        [Fact]
        public void ExportRecordsAreSavedAsAnExcelFileInTheSdCardFolder()
        {
            var vm = new ExportRecordViewModel();
            vm.AddHR(TimeSpan.FromSeconds(1), 75, 800, 16, 0.5);
            vm.AddHR(TimeSpan.FromSeconds(2), 76, 789, 16, 0.5);
            vm.AddBMAvg(TimeSpan.FromMinutes(1), new[] { 1.0, 2, 3, 4, 5 });
            vm.AddSleep(new SleepChangeEventArgs { SleepStages = 2, HighWave = 0.4 });
            vm.AddEnergy(TimeSpan.FromMinutes(1), new ZennoRia.Models.EnergyModel { Focused_Learning_State_Level = 2 });
            var folder = Path.Combine(_app.DataDir, "files", "SDCard");
            var before = Directory.GetFiles(folder, "*.xlsx");
            vm.Save();

            var file = Assert.Single(Directory.GetFiles(folder, "*.xlsx").Except(before));
            using var book = new ClosedXML.Excel.XLWorkbook(file);
            var sheet = book.Worksheet(1);
            Assert.Equal("HR", sheet.Cell(1, 3).GetString());
            Assert.Equal(76, sheet.Cell(3, 3).GetDouble());
            Assert.Equal(2, sheet.Cell(2, 33).GetDouble());
            Assert.Equal(5, sheet.Cell(2, 47).GetDouble());
            Assert.Equal("专注状态", sheet.Cell(1, 73).GetString());

            vm.AddEnergy(TimeSpan.FromMinutes(2), new ZennoRia.Models.EnergyModel { Focused_Learning_State_Level = 3 });   // only energy since
            vm.Save();
            using var energyOnly = new ClosedXML.Excel.XLWorkbook(Directory.GetFiles(folder, "*.xlsx").Except(before).OrderBy(f => f).Last());
            Assert.Equal(3, energyOnly.Worksheet(1).Cell(2, 73).GetDouble());
        }

        [Fact]
        public void SimpleQuestionsOfferTheirAnswersAndOnlyOtherAsksForText()
        {
            var vm = new SleepInterventionSystem.ViewModels.SimpleQuestionPageViewModel();
            Assert.Equal(4, vm.QuestionCollection.Count);
            Assert.Equal(new[] { "其他" }, vm.QuestionCollection.SelectMany(q => q.AnswerCollection).Where(a => a.NeedInput).Select(a => a.Content));
            var answer = vm.QuestionCollection[0].AnswerCollection[2];
            var changed = new List<string>();
            answer.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            answer.IsSelected = true;
            Assert.Equal(new[] { "IsSelected" }, changed);
            Assert.True(vm.CompleteCommand.CanExecute(null));
        }

        [Fact]
        public void DataCircleControlDrawsItsCircleInItsColour()
        {
            var circle = _app.Ui(() => new MindReadingBand.Controls.DataCircleControl { Title = "心率" });
            var canvas = _app.Ui(() => Named<SkiaSharp.Views.Forms.SKCanvasView>(circle, "skCanvasView"));
            SkiaSharp.SKColor top = default, centre = default;
            canvas.PaintSurface += (s, e) =>
            {
                using var image = e.Surface.Snapshot();
                using var bitmap = SkiaSharp.SKBitmap.FromImage(image);
                (top, centre) = (bitmap.GetPixel(100, 10), bitmap.GetPixel(100, 100));
            };
            _app.Ui(() => { circle.StrokeWidth = 10; circle.Color = Xamarin.Forms.Color.FromHex("#32C4AC"); });
            Assert.Equal(new SkiaSharp.SKColor(0x32, 0xC4, 0xAC), top);
            Assert.Equal(0, centre.Alpha);
            Assert.Equal("心率", _app.Ui(() => Named<Xamarin.Forms.Grid>(circle, "Root").Children.OfType<Xamarin.Forms.Label>().Single().Text));
        }

        [Fact]
        public void EmailEntryShowsItsHintForAnInvalidAddressOnceLeft()
        {
            var entry = _app.Ui(() => new SleepInterventionSystem.Views.EmailEntry { BindingContext = new EmailForm() });
            var email = _app.Ui(() => Named<Xamarin.Forms.Entry>(entry, "Email"));
            var hint = _app.Ui(() => Named<Xamarin.Forms.Label>(entry, "ValidationLabel"));
            bool Typed(string text) => _app.Ui(() => { email.Focus(); email.Text = text; email.Unfocus(); return hint.IsVisible; });

            Assert.True(Typed("xiaoming@"));
            Assert.False(Typed("xiaoming@example.cn"));
            Assert.Equal("xiaoming@example.cn", ((EmailForm)entry.BindingContext).Email);
        }

        public class EmailForm { public string Email { get; set; } }

        [Fact]
        public void AudioHelperStartsTheModesCreatorAndItsRulesPickClips()
        {
            _app.Ui(() => ZennoRia.Helpers.AudioHelper.Instance.Start(ZennoRia.Enums.EnergyMode.Drive));
            var creator = ZennoRia.Helpers.AudioHelper.Instance.AudioCreator;
            Assert.IsType<MindReadingBand.Helpers.Audio.DriveAudioCreator>(creator);
            var clips = new List<string>();
            creator.UpdateVisual_Fatigue_Feel(clips, 2);
            creator.UpdateZuKangLevel(clips, 3);
            creator.CurrentTime = TimeSpan.FromMinutes(10);
            creator.UpdateEnergy_Energy_State(clips, 5);
            Assert.Equal(new[] { "C2_2", "F2_2", "AB5_2" }, clips);
            _app.Ui(() => ZennoRia.Helpers.AudioHelper.Instance.AddAudioCollection(clips, "请注意休息"));
            Assert.True(SpinWait.SpinUntil(() => _app.Console.ToString().Contains("请注意休息"), TimeSpan.FromSeconds(5)));
        }
    }
}
