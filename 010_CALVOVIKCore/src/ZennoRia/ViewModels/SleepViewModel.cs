/*
 * Collects body-movement samples, body-movement levels and heart rates from a sleep band and
 * groups them into per-period chunks. It feeds averaged movement together with an LFn value to a
 * Sleep.SleepAssessment, whose results are written into the sleep model and rebroadcast through
 * SleepChanged. Start opens a fresh chunk and a fresh assessment, AddDataInner appends each
 * decoded sample to the open chunk, and Update and UpdateBMLevel close the open chunk, normalise
 * it to five entries and open a new one. UpdateBMAvg then consumes the oldest ten chunks at a
 * time. Start must run before any data or update arrives, because the open chunks are created
 * there.
 */
using ZennoRia.Models;
using SelreLix.MindBody.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ZennoRia.ViewModels
{
    public class SleepViewModel : DefaultMindBodyViewModelBase<SleepModel>
    {
        /// <summary>
        /// Each inner list is one chunk, holding the samples received between two Update calls; the
        /// last inner list is normally the chunk still being filled.
        /// </summary>
        protected List<List<BodyMovementRecord>> _bmRecordCollection = new List<List<BodyMovementRecord>>();
        protected List<BodyMovementRecord> _currentBMRecordCollection;
        protected BodyMovementRecord _prevBMRecord;

        /// <summary>
        /// Mirrors the movement chunks for levels; UpdateBMAvg needs enough chunks in both lists,
        /// so UpdateBMLevel has to be called as often as Update.
        /// </summary>
        protected List<List<BodyMovementLevelRecord>> _bmLevelRecordCollection = new List<List<BodyMovementLevelRecord>>();
        protected List<BodyMovementLevelRecord> _currentBMLevelRecordCollection;
        protected BodyMovementLevelRecord _prevBMLevelRecord;
        protected TimeSpan _currentTime;
        protected bool _connectedDevice;
        public event EventHandler<SleepChangeEventArgs> SleepChanged;
        List<double> _hrCollection = new List<double>();
        Sleep.SleepAssessment _sleep_ass;
        /// <summary>
        /// Number of chunks consumed per UpdateBMAvg call; with five entries per normalised chunk,
        /// that is usually fifty records.
        /// </summary>
        int bmRecordCount = 10;
        public SleepViewModel()
        {
            _bmRecordCollection = new List<List<BodyMovementRecord>>();
            _prevBMRecord = new BodyMovementRecord();
            _bmLevelRecordCollection = new List<List<BodyMovementLevelRecord>>();
            _prevBMLevelRecord = new BodyMovementLevelRecord();
            _hrCollection = new List<double>();
        }
        public override void Start()
        {
            _currentBMRecordCollection = new List<BodyMovementRecord>();
            _bmRecordCollection.Add(_currentBMRecordCollection);

            _currentBMLevelRecordCollection = new List<BodyMovementLevelRecord>();
            _bmLevelRecordCollection.Add(_currentBMLevelRecordCollection);

            // An assessment left from an earlier Start is unhooked and disposed first, so its
            // events can no longer reach this view model.
            if (_sleep_ass != null)
            {
                _sleep_ass.Sleep_Change_Event -= Sleep_ass_Sleep_Change_Event;
                _sleep_ass.Dispose();
                _sleep_ass = null;
            }
            _sleep_ass = new Sleep.SleepAssessment(1);
            _sleep_ass.Sleep_Change_Event += Sleep_ass_Sleep_Change_Event;
            _sleep_ass.Start();

            base.Start();
        }

        /// <summary>
        /// Copies the assessment's values into the model, then appends a sleep-stage point stamped
        /// with the elapsed time from the last UpdateBMAvg call; if that call reported no connected
        /// device, the point's value is NaN instead of the stage.
        /// </summary>
        void Sleep_ass_Sleep_Change_Event(Sleep.SleepParameter _return)
        {
            if (_return == null) return;
            InnerModel.AmplitudeSign = _return.Amplitude_Sign;
            InnerModel.Rate1 = _return.Change_Rate_1;
            InnerModel.Rate2 = _return.Change_Rate_2;
            InnerModel.HighWave = _return.High_Wave;
            InnerModel.LowWave = _return.Low_Wave;
            // The point is added through a post to the main thread, so it may land after
            // SleepChanged handlers have already run.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (_connectedDevice)
                    InnerModel.SleepStagesCollection.Add(new DataPoint() { Time = InnerModel.CurrentTime, Index = (int)_currentTime.TotalMinutes, YValue = _return.Sleep_Stages });
                else
                    InnerModel.SleepStagesCollection.Add(new DataPoint() { Time = InnerModel.CurrentTime, Index = (int)_currentTime.TotalMinutes, YValue = double.NaN });
            });
            SleepChanged?.Invoke(this, new SleepChangeEventArgs()
            {
                CurrentTime = _currentTime,
                AmplitudeSign = InnerModel.AmplitudeSign,
                Rate1 = InnerModel.Rate1,
                Rate2 = InnerModel.Rate2,
                HighWave = InnerModel.HighWave,
                LowWave = InnerModel.LowWave,
                SleepStages = _return.Sleep_Stages
            });
        }
        /// <summary>
        /// Only SleepBandDecodeData is recorded: its first five movement values become BM1 to BM5,
        /// and that record also becomes the fallback used to pad short chunks. Other data is
        /// ignored but is still reported as accepted by returning true.
        /// </summary>
        protected override bool AddDataInner(SelreLix.Core.Codec.IDecodeData data)
        {
            if (data is Data.SleepBandDecodeData band)
            {
                var bmRecord = new BodyMovementRecord()
                {
                    BM1 = band.BodyMovementCollection[0],
                    BM2 = band.BodyMovementCollection[1],
                    BM3 = band.BodyMovementCollection[2],
                    BM4 = band.BodyMovementCollection[3],
                    BM5 = band.BodyMovementCollection[4]
                };
                _currentBMRecordCollection.Add(bmRecord);
                _prevBMRecord = bmRecord;

                var bmLevelRecord = new BodyMovementLevelRecord()
                {
                    BMLevel = band.BodyMovementLevel
                };
                _currentBMLevelRecordCollection.Add(bmLevelRecord);
                _prevBMLevelRecord = bmLevelRecord;
                InnerModel.AddBMColumn(band);
                _hrCollection.Add(band.HeartRate);
            }
            return true;
        }

        public override void Stop()
        {
            if (_sleep_ass != null)
            {
                _sleep_ass.Sleep_Change_Event -= Sleep_ass_Sleep_Change_Event;
                _sleep_ass.Dispose();
                _sleep_ass = null;
            }
            base.Stop();
        }

        /// <summary>
        /// Closes the open chunk and returns it with exactly five records stamped with currentTime.
        /// For example, seven records are trimmed to the last five, three records get two simulated
        /// copies of the latest received record, and an empty chunk becomes five records whose
        /// channels are all -1.
        /// </summary>
        public List<BodyMovementRecord> Update(TimeSpan currentTime)
        {
            var current = _currentBMRecordCollection;
            _currentBMRecordCollection = new List<BodyMovementRecord>();
            _bmRecordCollection.Add(_currentBMRecordCollection);

            if (current.Count != 5)
            {
                if (current.Count > 5)
                {
                    current.RemoveRange(0, current.Count - 5);
                }
                else if (current.Count == 0)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        current.Add(new BodyMovementRecord() { BM1 = -1, BM2 = -1, BM3 = -1, BM4 = -1, BM5 = -1 });
                    }
                }
                else
                {
                    while (current.Count < 5)
                    {
                        current.Add(new BodyMovementRecord()
                        {
                            IsSimulation = true,
                            BM1 = _prevBMRecord.BM1,
                            BM2 = _prevBMRecord.BM2,
                            BM3 = _prevBMRecord.BM3,
                            BM4 = _prevBMRecord.BM4,
                            BM5 = _prevBMRecord.BM5
                        });
                    }
                }
            }
            foreach (var item in current)
            {
                item.CurrentTime_BM = currentTime;
            }

            return current;
        }
        /// <summary>
        /// Uses the same five-entry normalisation as Update, with -1 levels for an empty chunk, but
        /// stamps each record with startTime plus currentTime as computed by ConvertTimeSpan.
        /// </summary>
        public List<BodyMovementLevelRecord> UpdateBMLevel(TimeSpan startTime, TimeSpan currentTime)
        {
            var current = _currentBMLevelRecordCollection;
            _currentBMLevelRecordCollection = new List<BodyMovementLevelRecord>();
            _bmLevelRecordCollection.Add(_currentBMLevelRecordCollection);

            if (current.Count != 5)
            {
                if (current.Count > 5)
                {
                    current.RemoveRange(0, current.Count - 5);
                }
                else if (current.Count == 0)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        current.Add(new BodyMovementLevelRecord() { BMLevel = -1 });
                    }
                }
                else
                {
                    while (current.Count < 5)
                    {
                        current.Add(new BodyMovementLevelRecord()
                        {
                            IsSimulation = true,
                            BMLevel = _prevBMLevelRecord.BMLevel
                        });
                    }
                }
            }
            var realTime = ConvertTimeSpan(startTime, currentTime);
            foreach (var item in current)
            {
                item.CurrentRealTime = realTime;
            }

            return current;
        }
        /// <summary>
        /// Adds the two offsets and drops whole days: for example, 23:00 plus 02:30 gives one day
        /// 01:30, which becomes 01:30:00. Sub-second parts are lost only in that wrapped case.
        /// </summary>
        internal TimeSpan ConvertTimeSpan(TimeSpan startTime, TimeSpan currentTime)
        {
            var t = startTime.Add(currentTime);
            if (t.Days >= 1)
            {
                t = new TimeSpan(t.Hours, t.Minutes, t.Seconds);
            }
            return t;
        }
        /// <summary>
        /// Returns null until each chunk list holds more than ten chunks; otherwise it flattens and
        /// removes the oldest ten from both lists. With eleven chunks, the ten taken exclude the
        /// last one, which is normally the open chunk. Movement averages and the assessment feed
        /// happen only from one minute of elapsed time onward; chunks before that are still
        /// consumed, with a null average array.
        /// </summary>
        public Tuple<double[], List<double>, List<double>> UpdateBMAvg(TimeSpan currentTime, double lfn, bool connectedDevice)
        {
            _currentTime = currentTime;
            InnerModel.CurrentTime = InnerModel.OriginalTime.AddSeconds(currentTime.TotalSeconds);
            if (_bmRecordCollection.Count <= bmRecordCount || _bmLevelRecordCollection.Count <= bmRecordCount) return null;
            // _connectedDevice changes only when chunks are consumed, whereas _currentTime and the
            // model's CurrentTime are updated on every call.
            _connectedDevice = connectedDevice;
            var records = _bmRecordCollection.Take(bmRecordCount).SelectMany(b => b).ToList();
            _bmRecordCollection.RemoveRange(0, bmRecordCount);
            var levelRecords = _bmLevelRecordCollection.Take(bmRecordCount).SelectMany(b => b).Select(b => (double)b.BMLevel).ToList();
            _bmLevelRecordCollection.RemoveRange(0, bmRecordCount);
            double[] avgs = null;
            if (currentTime.TotalMilliseconds >= 60000)
            {
                avgs = new double[5];
                avgs[0] = records.Average(b => b.BM1);
                avgs[1] = records.Average(b => b.BM2);
                avgs[2] = records.Average(b => b.BM3);
                avgs[3] = records.Average(b => b.BM4);
                avgs[4] = records.Average(b => b.BM5);

                // The records must be convertible to Sleep.BM for Cast to succeed; any exception
                // from the cast or from AddData is discarded, so the averages and heart rates are
                // still returned.
                try
                {
                    _sleep_ass?.AddData(new Sleep.SleepData
                    {
                        data = lfn,
                        bm = records.Cast<Sleep.BM>().ToList()
                    });
                }
                catch (Exception)
                {
                }
            }
            // Heart rates accumulate across calls that returned null and are handed over together
            // here, with a new list started for the next period.
            var hrs = _hrCollection;
            _hrCollection = new List<double>();
            return Tuple.Create(avgs, levelRecords, hrs);
        }

        /// <summary>
        /// Empties the chunk lists but keeps the open chunk objects, which are then no longer
        /// inside the lists. Samples added before the next Update therefore go into a chunk that
        /// UpdateBMAvg never sees.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            _bmRecordCollection.Clear();
            _prevBMRecord = new BodyMovementRecord();
            _bmLevelRecordCollection.Clear();
            _prevBMLevelRecord = new BodyMovementLevelRecord();
            _hrCollection.Clear();
        }
    }

    /// <summary>
    /// Snapshot of one assessment result; CurrentTime is the elapsed time passed to the last
    /// UpdateBMAvg call, not the moment the result arrived.
    /// </summary>
    public class SleepChangeEventArgs : EventArgs
    {
        public TimeSpan CurrentTime { get; set; }
        public double AmplitudeSign { get; set; }
        public double Rate1 { get; set; }
        public double Rate2 { get; set; }
        public double HighWave { get; set; }
        public double LowWave { get; set; }
        public int SleepStages { get; set; }
    }
}
