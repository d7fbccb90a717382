using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SelreLix.MindBody.Core;
using SelreLix.MindBody.HRV.Codec;
using SelreLix.MindBody.MindReading.Enums;
using SelreLix.MindBody.MindReading.ViewModel;
using Xunit;

namespace CALVOVIK.Tests.MindReading
{
    public class MindReadingTests
    {
        /// <summary>IProcessController ticked by hand, one second per tick.</summary>
        internal sealed class ManualController : IProcessController
        {
            public int Interval => 1000;
            public DateTime StartTime { get; } = new DateTime(2024, 1, 1, 22, 0, 0);
            public TimeSpan Position { get; private set; }
            public bool IsCompleted => false;
            public event EventHandler<ProcessPositionChangedEventArgs> PositionChanged;

            public void Tick()
            {
                Position += TimeSpan.FromMilliseconds(Interval);
                PositionChanged?.Invoke(this, new ProcessPositionChangedEventArgs(Position));
            }
        }

        /// <summary>A started MindReadingViewModel fed with beats of a given RR(t) rhythm.</summary>
        private sealed class Run
        {
            public readonly ManualController Controller = new ManualController();
            public readonly MindReadingViewModel ViewModel;
            public readonly List<int> Fed = new List<int>();
            public readonly List<double> RmssdPerUpdate = new List<double>();
            private double _beatTime;

            public Run()
            {
                ViewModel = new MindReadingViewModel(Controller);
                ViewModel.HRVViewModel.HRVDataUpdated += (s, e) => RmssdPerUpdate.Add(ViewModel.HRVViewModel.InnerModel.RMSSD);
                ViewModel.Start();
            }

            /// <summary>Feeds the beats of each second, then ticks; with junk, adds implausible intervals after every 5th beat.</summary>
            public void Feed(Func<double, double> rrAt, int seconds, bool junk = false)
            {
                for (int s = 0; s < seconds; s++)
                {
                    while (_beatTime < Controller.Position.TotalSeconds + 1)
                    {
                        int rr = (int)Math.Round(rrAt(_beatTime));
                        _beatTime += rr / 1000.0;
                        Fed.Add(rr);
                        Assert.True(Add(rr));
                        if (junk && Fed.Count % 5 == 0)
                            Assert.All(new[] { 0, 150, 2500 }, bad => Assert.False(Add(bad)));
                    }
                    Controller.Tick();
                }
            }

            private bool Add(int rr) => ViewModel.AddData(new HRVDecodeData { HeartBeatInterphase = rr, HeartRate = rr == 0 ? 0 : 60000.0 / rr });
        }

        private static Func<double, double> Rhythm(double meanRR, double amplitude, double hz) =>
            t => meanRR + amplitude * Math.Sin(2 * Math.PI * hz * t);

        [Fact]
        public void HrvIndicesFromRRSeries_GiveMindReadingLevels()
        {
            // 75 bpm, RR ± 60 ms at 0.25 Hz (breathing rhythm): HF dominant, high RMSSD
            var run = new Run();
            run.Feed(Rhythm(800, 60, 0.25), 200);
            var hrv = run.ViewModel.HRVViewModel.InnerModel;
            var mind = run.ViewModel.InnerModel;

            double[] rr = run.Fed.Select(v => (double)v).ToArray();   // 200 s < the 5 min window: all of it
            double mean = rr.Average();
            Assert.Equal(60000 / mean, hrv.MeanRate, 6);
            Assert.Equal(Math.Sqrt(rr.Sum(v => (v - mean) * (v - mean)) / (rr.Length - 1)), hrv.SDNN, 6);
            Assert.Equal(Math.Sqrt(rr.Zip(rr.Skip(1), (a, b) => (b - a) * (b - a)).Average()), hrv.RMSSD, 6);
            Assert.InRange(hrv.SDNN, 38, 47);                      // ≈ 60 / √2
            // power of the sine, 60² / 2, damped by the linear resampling (amplitude × sinc²(0.25 Hz · 0.8 s) ≈ 0.88)
            Assert.InRange(hrv.TP, 0.7 * 1800, 0.85 * 1800);
            Assert.True(hrv.HFnorm > 90 && hrv.HFnorm > hrv.LFNorm, $"HFnorm {hrv.HFnorm}, LFNorm {hrv.LFNorm}");

            // first update at 30 s (30 beats), one every 10 s; the first 4 form the base heart rate
            Assert.Equal(18, run.RmssdPerUpdate.Count);
            Assert.True(run.ViewModel.HRVViewModel.ReplyProcess.HasBaseValue);
            Assert.InRange(hrv.HeartRateBase, 73, 77);
            // ShiYing from the mean RMSSD before the first impedance update: > 38.5 → High
            Assert.True(run.RmssdPerUpdate.Take(4).Average() > 38.5);
            Assert.Equal(MindReadingLevel.High, mind.ShiYingLevel);
            // steady heart rate, HFnorm ≥ 20: neither Jiji nor JinZhang
            Assert.Equal(hrv.HFnorm, mind.JZ_HFNorm, 3);
            Assert.InRange(mind.JZ_HRDiff, -3, 3);
            Assert.Equal(MindReadingLevel.None, mind.JijiLevel);
            Assert.Equal(MindReadingLevel.None, mind.JinZhangLevel);
        }

        [Fact]
        public void LowFrequencyRhythm_GivesJiji_ThenJinZhangWhenHeartRateRises()
        {
            var run = new Run();
            var hrv = run.ViewModel.HRVViewModel.InnerModel;
            var mind = run.ViewModel.InnerModel;

            // 75 bpm, RR ± 60 ms at 0.1 Hz (baroreflex rhythm): LF dominant, RMSSD ≈ 21 → ShiYing Low
            run.Feed(Rhythm(800, 60, 0.1), 120);
            Assert.True(hrv.LFNorm > 90 && hrv.LFNorm > hrv.HFnorm, $"HFnorm {hrv.HFnorm}, LFNorm {hrv.LFNorm}");
            Assert.Equal(MindReadingLevel.Low, mind.ShiYingLevel);
            Assert.Equal(MindReadingLevel.High, mind.JijiLevel);        // HR diff ≤ 6 and HFnorm < 20
            Assert.Equal(MindReadingLevel.None, mind.JinZhangLevel);

            // then ≈ 107 bpm for longer than the window: mean HR > base + 15 with HFnorm < 20 → JinZhang High
            run.Feed(Rhythm(560, 40, 0.1), 320);
            Assert.InRange(hrv.MeanRate, 105, 109);
            Assert.True(mind.JZ_HRDiff > 15 && mind.JZ_HFNorm < 20);
            Assert.Equal(MindReadingLevel.High, mind.JinZhangLevel);
        }

        [Fact]
        public void ImplausibleIntervals_AreIgnored()
        {
            var clean = new Run();
            var noisy = new Run();
            clean.Feed(Rhythm(800, 60, 0.25), 20);
            Assert.Empty(clean.RmssdPerUpdate);                        // fewer than 30 beats: no update yet
            clean.Feed(Rhythm(800, 60, 0.25), 40);
            noisy.Feed(Rhythm(800, 60, 0.25), 60, junk: true);

            var a = clean.ViewModel.HRVViewModel.InnerModel;
            var b = noisy.ViewModel.HRVViewModel.InnerModel;
            Assert.Equal(clean.Fed, noisy.Fed);
            Assert.Equal(clean.RmssdPerUpdate, noisy.RmssdPerUpdate);
            Assert.Equal(a.SDNN, b.SDNN);
            Assert.Equal(a.HFnorm, b.HFnorm);
            Assert.Equal(60000.0 / noisy.Fed.Last(), b.HeartRate, 6);
        }

        [Fact]
        public void DefaultProcessController_TicksFromCurrentUntilCountDown()
        {
            var controller = new DefaultProcessController { Interval = 20 };
            var positions = new List<int>();
            using (var completed = new ManualResetEventSlim())
            {
                controller.PositionChanged += (s, e) =>
                {
                    lock (positions) positions.Add((int)e.Position.TotalMilliseconds);
                    if (controller.IsCompleted) completed.Set();
                };
                var start = new DateTime(2024, 1, 1, 22, 0, 0);
                controller.Start(start, TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(40));
                Assert.True(completed.Wait(5000));
                Thread.Sleep(100);
                Assert.Equal(start, controller.StartTime);
                lock (positions) Assert.Equal(new[] { 60, 80, 100 }, positions);
            }
        }
    }
}
