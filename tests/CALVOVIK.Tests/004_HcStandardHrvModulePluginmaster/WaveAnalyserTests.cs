using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BRARENEX.Android.WaveCalculatorPlugin;
using BRARENEX.Standard.HrvModulePlugin;
using BRARENEX.Standard.HrvModulePlugin.Models;
using BRARENEX.Standard.HrvModulePlugin.ViewModels;
using Xunit;

namespace CALVOVIK.Tests.HrvScreening
{
    public class WaveAnalyserTests
    {
        // 180 records, one per second: heart rate 80 then 70 (second half), Lfnorm 50 ending 75, 55, 35
        static List<Hrv> Records(int count = 180)
        {
            var start = new DateTime(2024, 1, 1, 22, 0, 0);
            return Enumerable.Range(0, count).Select(i => new Hrv
            {
                DateTime = start.AddSeconds(i),
                MeanHr = i < count / 2 ? 80 : 70,
                Lfnorm = i == count - 3 ? 75 : i == count - 2 ? 55 : i == count - 1 ? 35 : 50,
                Hfnorm = 50,
                Sdnn = 30,
                Rmssd = 30,
                Lf = 1200,
                Hf = 500,
                Tp = 3000,
                Pnn50 = 20,
                Sd1 = 20,
                Sd2 = 50,
                Vlf = 300,
            }).ToList();
        }

        [Fact]
        public void ScreensHrvRecordsAddedOneByOne()
        {
            var analyser = new WaveAnalyser(new WaveAnalyseOption(), new WaveCalculator(), new WaveRange(), 45, Gender.Male);
            var results = new List<WaveResult>();
            using (var done = new ManualResetEventSlim())
            {
                analyser.OnAnalyzeCompleted += (s, r) =>
                {
                    lock (results)
                    {
                        results.Add(r);
                        if (results.Count == 180)
                        {
                            done.Set();
                        }
                    }
                };
                analyser.Start();
                foreach (var hrv in Records())
                {
                    analyser.AddHrv(hrv);
                }
                bool completed = done.Wait(TimeSpan.FromSeconds(20));
                analyser.Dispose();
                Assert.True(completed, "WaveAnalyser did not analyse 180 records in time");
            }

            // the 3-point indicator needs 3 records, the 180-point one all of them
            Assert.Null(results[1].VisualFatigue);
            Assert.NotNull(results[2].VisualFatigue);
            Assert.Null(results[178].Boredom);
            var last = results[179];
            // Lfnorm falls 75 -> 35: signed amplitude -40 <= -34.196
            Assert.Equal((sbyte?)1, last.VisualFatigue);
            // energies of the last 6: Lfnorm 315 in (278.673, 326.81], Sdnn 180 <= 209.334
            Assert.Equal((sbyte?)1, last.MentalFatigue);
            // Lf energy 6 * 1200 = 7200 in (6347.76, 9646.49]
            Assert.Equal((sbyte?)1, last.Anxiety);
            // Lf energy over 18 points 21600 > 6603.62: no depression level
            Assert.Equal((sbyte?)-1, last.Depression);
            // heart-rate trend 80 in the first 90 points, 70 in the last 90: fall 10 > 4.99
            Assert.Equal((sbyte?)1, last.Boredom);
            // age 45 is outside the stroke screening ages 52..78
            Assert.Equal((sbyte?)0, last.Stroke);
            // the drunk baseline is built from the first 60 records, nothing fell since
            Assert.Null(results[59].Drunk2);
            Assert.Equal((sbyte?)-1, last.Drunk2);
        }

        [Fact]
        public void ASubscriberThatThrowsDoesNotStopTheLaterAnalyses()
        {
            var analyser = new WaveAnalyser(new WaveAnalyseOption(), new WaveCalculator(), new WaveRange(), 45, Gender.Male);
            int calls = 0;
            using (var second = new ManualResetEventSlim())
            {
                analyser.OnAnalyzeCompleted += (s, r) =>
                {
                    if (Interlocked.Increment(ref calls) == 1)
                    {
                        throw new InvalidOperationException("subscriber failed");
                    }
                    second.Set();
                };
                analyser.Start();
                foreach (var hrv in Records(2))
                {
                    analyser.AddHrv(hrv);
                }
                bool analysed = second.Wait(TimeSpan.FromSeconds(5));
                analyser.Dispose();
                Assert.True(analysed, "the record after the failed subscriber was not analysed");
            }
        }

        [Fact]
        public void WaveRangeJsonReachesTheScreening()
        {
            var range = new WaveRange();
            range.VisualFatigueRange.Ceiling = -50;
            string json = range.GetWaveRangeJson();

            var analyser = new WaveAnalyser(new WaveAnalyseOption(), new WaveCalculator(), json, 45, Gender.Male);

            Assert.Equal(-50, analyser.WaveRange.VisualFatigueRange.Ceiling);
            Assert.Equal(new WaveRange().BoredomRange.DevianceFloor, analyser.WaveRange.BoredomRange.DevianceFloor);
            // the same fall of 40 is no longer below the raised ceiling
            Assert.Equal((sbyte?)-1, analyser.Analyze(Records().Skip(177).ToList()).VisualFatigue);
        }

        [Fact]
        public void NoOutlierClampsToRangeAndMissValueFillsTheCentre()
        {
            var calculator = new WaveCalculator();

            // mean 50 +- 3 * 10 within [0, 100] -> [20, 80]
            Assert.Equal(new[] { 20.0, 50, 80, 80 }, calculator.GetNoOutlier(new[] { -5.0, 50, 120, 95 }, 0, 100, 50, 10, 3));
            Assert.Equal(20.0, calculator.GetNoOutlier(-67.58, 0, 100, 50, 10, 3));

            var window = new double[] { 60, 62, 0, 64, 66, 250, 70, 72, 74, 76, 300 };
            Assert.Equal(68.0, calculator.GetMissValue(window, 40, 200));
            window[5] = 68.5;
            Assert.Equal(68.5, calculator.GetMissValue(window, 40, 200));
        }

        [Fact]
        public void InvalidInputAndFailedCalculationGiveNull()
        {
            var calculator = new WaveCalculator();

            Assert.Null(calculator.GetTrend(new double[0]));
            Assert.Null(calculator.GetEnergy(null));
            // NaN reaches JniUtils, whose error value -9999999.0 becomes null
            Assert.Null(calculator.GetVariance(new[] { 1.0, double.NaN }));
            Assert.Null(calculator.GetNoOutlier(double.NaN, 0, 100, 50, 10, 3));
            Assert.Null(calculator.GetMissValue(Enumerable.Repeat(300.0, 11).ToArray(), 40, 200));
            Assert.Null(calculator.GetMissValue(new double[10], 40, 200));
        }
    }
}
