using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Sleep;
using Xunit;

namespace CALVOVIK.Tests.SleepJob
{
    public class SleepAssessmentTests
    {
        // One SleepData per minute, as SleepViewModel.UpdateBMAvg sends it: the minute's LFn and 10 × 5 BM records.
        static SleepData Minute(double lfn, double bm5 = 0, int bmCount = 50) => new SleepData
        {
            data = lfn,
            bm = Enumerable.Range(0, bmCount).Select(_ => new BM { BM5 = bm5 }).ToList(),
        };

        // The job raises the same SleepParameter instance every time, so copy its fields on the worker thread.
        static (SleepAssessment, BlockingCollection<(int Stage, int Move)>) Started()
        {
            var job = new SleepAssessment((int)Mode.StandardMode); // 1, as SleepViewModel
            var events = new BlockingCollection<(int Stage, int Move)>();
            job.Sleep_Change_Event += p => events.Add((p.Sleep_Stages, p.Body_Movement));
            job.Start();
            return (job, events);
        }

        // Feed minutes one at a time and wait for each event (the app feeds one per minute).
        static List<(int Stage, int Move)> Feed(SleepAssessment job, BlockingCollection<(int Stage, int Move)> events, int minutes, Func<SleepData> minute)
        {
            var seen = new List<(int Stage, int Move)>();
            for (int i = 0; i < minutes; i++)
            {
                job.AddData(minute());
                Assert.True(events.TryTake(out var e, TimeSpan.FromSeconds(5)), $"no Sleep_Change_Event for minute {i + 1}");
                seen.Add(e);
            }
            return seen;
        }

        [Fact]
        public void StillLowMinutesDeepenTheStageEveryThirtyMinutesUntilDisposed()
        {
            var (job, events) = Started();
            // LFn 25 is below every energy threshold → deep band 0..30; no body movement → Body_Movement 1.
            var seen = Feed(job, events, 60, () => Minute(25));

            Assert.All(seen, e => Assert.Equal(1, e.Move));
            // Stage starts at 3 and is re-evaluated every 30 minutes, at most one step down from 3 → 1, then 1 → 0.
            Assert.All(seen.Take(29), e => Assert.Equal(3, e.Stage));
            Assert.All(seen.Skip(29).Take(30), e => Assert.Equal(1, e.Stage));
            Assert.Equal(0, seen[59].Stage);

            job.Dispose();
            var worker = (Thread)typeof(SleepAssessment).GetField("threadSleep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(job);
            Assert.False(worker.IsAlive, "Dispose left the calculation thread running");
            job.AddData(Minute(25));
            Assert.False(events.TryTake(out _, TimeSpan.FromMilliseconds(500)), "event after Dispose");
        }

        [Fact]
        public void HeavyBodyMovementKeepsTheStageAtThreeWhateverTheLevel()
        {
            var (job, events) = Started();
            // BM5 ≥ 70 makes every 10-s window level 5 → Body_Movement 5, and ≥ 3 such minutes force stage 3.
            var seen = Feed(job, events, 30, () => Minute(25, bm5: 80));
            job.Dispose();

            Assert.All(seen, e => Assert.Equal(5, e.Move));
            Assert.Equal(3, seen[29].Stage);
        }

        [Fact]
        public void MinutesWithoutExactlyFiftyBmRecordsAreIgnored()
        {
            var (job, events) = Started();
            job.AddData(Minute(25, bmCount: 49));
            job.AddData(Minute(25, bmCount: 100));
            job.AddData(new SleepData { data = 25, bm = null });
            Assert.False(events.TryTake(out _, TimeSpan.FromMilliseconds(500)), "event for a minute without 50 BM records");

            Feed(job, events, 1, () => Minute(25));
            Assert.False(events.TryTake(out _, TimeSpan.FromMilliseconds(300)), "a dropped minute was processed later");
            job.Dispose();
        }

        [Fact]
        public void MovementInOneTenSecondWindowIsNotCarriedIntoTheNext()
        {
            var (job, events) = Started();
            // BM5 80 in the first five records only: one level-5 window of ten is not a restless minute.
            var seen = Feed(job, events, 1, () => new SleepData { data = 25, bm = Enumerable.Range(0, 50).Select(k => new BM { BM5 = k < 5 ? 80 : 0 }).ToList() });
            job.Dispose();

            Assert.Equal(1, seen[0].Move);
        }

        [Fact]
        public void ChangeRateAveragesTheRisesOfTheWindowNotJustTheLastMinute()
        {
            var (job, events) = Started();
            var rates = new ConcurrentQueue<double>();
            job.Sleep_Change_Event += p => rates.Enqueue(p.Change_Rate_1);
            var lfn = new Queue<double>(new double[] { 10, 50, 50, 50, 50, 50, 10, 10 });
            Feed(job, events, 8, () => Minute(lfn.Dequeue()));
            job.Dispose(); // joins the worker, so every event has been handled

            // Minutes 2–6 rise above minute 1, 7–8 do not; minute 8's mean rise 5/7 keeps the averaged means above 0.7.
            Assert.Equal(new double[] { 0, 0, 0, 1, 1, 1, 1, 1 }, rates);
        }

        [Fact]
        public void AHandlerThatThrowsDoesNotEndTheCalculation()
        {
            var (job, events) = Started();
            job.Sleep_Change_Event += _ => throw new InvalidOperationException();
            Feed(job, events, 2, () => Minute(25));
            job.Dispose();
        }

        [Fact]
        public void AudioPlanStartsEveryTrackThenFadesItOut()
        {
            foreach (var mode in new[] { 1, 2 }) // 1 fixed, 2 changing — for all five tracks
                for (int run = 0; run < 100; run++) // the plan is randomised; enough runs to pick every set
                {
                    var json = new SleepAudioPlan().GetAudioPlan(1, mode, mode, mode, mode, mode);
                    var plan = JsonConvert.DeserializeObject<List<ClsAudioPlan>>(json);

                    Assert.Equal(new[] { 1, 2, 3, 4, 5 }, plan.Select(p => p.AudioTrack).Distinct().OrderBy(t => t));
                    foreach (var track in plan.GroupBy(p => p.AudioTrack).Select(g => g.ToList()))
                    {
                        Assert.All(track, s => Assert.InRange(s.Volume, 0.0, 1.0));
                        Assert.All(track, s => Assert.True(s.Operation == 1 ? s.FileNameWithExtension.EndsWith(".ogg")
                                                                             : s.Operation == 3 && s.FileNameWithExtension == "", $"bad step {JsonConvert.SerializeObject(s)}"));
                        Assert.Equal(1, track[0].Operation);
                        Assert.True(track.Zip(track.Skip(1)).All(p => p.First.PlanSeconds <= p.Second.PlanSeconds), $"track {track[0].AudioTrack} goes back in time");

                        // Big mode 1 fades out one percent per step, from just under the play volume to the floor.
                        var fades = track.Where(s => s.Operation == 3).Select(s => s.Volume).ToList();
                        if (track[0].AudioTrack == 5) { Assert.Empty(fades); continue; } // guide voice is not faded
                        Assert.All(track.Where(s => s.Operation == 1), s => Assert.Equal(track[0].Volume, s.Volume));
                        Assert.Equal(track[0].Volume - 0.01, fades[0], 6);
                        Assert.Equal(track[0].AudioTrack == 1 ? 0.5 : 0.3, fades[^1], 6);
                        Assert.True(fades.Zip(fades.Skip(1)).All(p => p.First > p.Second));
                    }
                }
        }

        [Fact]
        public void AudioPlanOfEitherBigModeWithRandomModesPlaysItsOwnClips()
        {
            var one = JsonConvert.DeserializeObject<List<ClsAudioPlan>>(new SleepAudioPlan().GetAudioPlan(1));
            var two = JsonConvert.DeserializeObject<List<ClsAudioPlan>>(new SleepAudioPlan().GetAudioPlan(2));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, one.Select(p => p.AudioTrack).Distinct().OrderBy(t => t));
            Assert.Equal(new[] { 1, 2, 3, 4 }, two.Select(p => p.AudioTrack).Distinct().OrderBy(t => t));   // big mode 2 has no guide voice
            Assert.Empty(one.Select(p => p.FileNameWithExtension).Intersect(two.Select(p => p.FileNameWithExtension)).Where(f => f != ""));
        }
    }
}
