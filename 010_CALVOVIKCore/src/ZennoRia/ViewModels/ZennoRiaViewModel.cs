/*
 * Combines a mind-reading view model, a sleep view model and an EnergyViewModel under one model,
 * forwarding decoded device data and start, stop and clear calls to them. Update derives the LFn
 * reading, its 30-sample rolling average and the nervous balance status from each call's inputs.
 * It then appends chart points on the main thread. PrevLFn and _prevLFDivideHF carry the last
 * usable values between calls, so NaN inputs repeat them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRARENEX.Device.Band.Data;
using SelreLix.Core.Codec;
using SelreLix.MindBody.Core;
using SelreLix.MindBody.HRV.ViewModel;
using SelreLix.MindBody.MindReading.ViewModel;
using Xamarin.Forms;
using ZennoRia.Models;

namespace ZennoRia.ViewModels
{
    public class ZennoRiaViewModel : DefaultMindBodyViewModelBase<ZennoRiaModel>
    {
        public MindReadingViewModel CESViewModel { get; protected set; }

        public SleepViewModel SleepViewModel { get; protected set; }
        public EnergyViewModel EnergyViewModel { get; protected set; }

        /// <summary>
        /// Last clamped LFn value, used when the next lfn is NaN. Clear resets it to 0.
        /// </summary>
        public float PrevLFn { get; protected set; }
        protected float _prevLFDivideHF = 0;
        protected TimeSpan _currentTime;

        /// <summary>
        /// Holds at most the 30 newest LFn values, which feed the rolling average.
        /// </summary>
        protected List<double> _currentLFnCollection = new List<double>();

        public ZennoRiaViewModel(IProcessController processController) : base(processController)
        {
            this.CESViewModel = new MindReadingViewModel(processController, 600);

            this.CESViewModel.HRVViewModel.HRVDataUpdated += HRVViewModel_HRVDataUpdated;

            this.CESViewModel.MindReadingProcessor.ReplyUpdated_Mentation += MindReadingProcessor_ReplyUpdated_Mentation;
            this.SleepViewModel = new SleepViewModel();

            this.EnergyViewModel = new EnergyViewModel();
        }

        private void MindReadingProcessor_ReplyUpdated_Mentation(object sender, EventArgs e)
        {
        }

        private void HRVViewModel_HRVDataUpdated(object sender, DataUpdatedEventArgs e)
        {
        }

        public void Initialize(bool isBreathingValid)
        {
            this.CESViewModel.HRVViewModel.IsBreathingValid = isBreathingValid;
        }

        public void Update(float lfn, float lfDivideHF, TimeSpan currentTime, bool connectedDevice)
        {
            // Only clamped values are stored, so a NaN after a reading of 120 repeats 100.
            var lfNorm = (float.IsNaN(lfn)) ? PrevLFn : lfn;

            // Values are clamped to 0..100, so 130 becomes 100 and -5 becomes 0.
            if (lfNorm > 100)
            {
                lfNorm = 100;
            }
            else if (lfNorm < 0)
            {
                lfNorm = 0;
            }

            PrevLFn = lfNorm;

            this.InnerModel.LFn = lfNorm;

            this._currentLFnCollection.Add(lfNorm);

            this.InnerModel.LFDivideHF = (float.IsNaN(lfDivideHF)) ? _prevLFDivideHF : lfDivideHF;
            // A ratio of 2.0 gives Sympathy and 0.5 gives Parasympathy. Anything strictly between
            // 0.67 and 1.5, such as 1.0, gives Balance.
            if (this.InnerModel.LFDivideHF >= 1.5)
            {
                this.InnerModel.Status = MindReadingBand.Enums.NervousStatus.Sympathy;
            }
            else if (this.InnerModel.LFDivideHF <= 0.67)
            {
                this.InnerModel.Status = MindReadingBand.Enums.NervousStatus.Parasympathy;
            }
            else
            {
                this.InnerModel.Status = MindReadingBand.Enums.NervousStatus.Balance;
            }
            _prevLFDivideHF = this.InnerModel.LFDivideHF;

            // When the 31st value arrives, RemoveRange drops the single oldest one, keeping the
            // window at 30 before averaging.
            if (_currentLFnCollection.Count > 30)
            {
                _currentLFnCollection.RemoveRange(0, _currentLFnCollection.Count - 30);
            }
            _currentTime = currentTime;
            // The sample's wall time is OriginalTime plus the elapsed offset.
            this.InnerModel.CurrentTime = this.InnerModel.OriginalTime.AddSeconds(_currentTime.TotalSeconds);

            var lfnAvg = _currentLFnCollection.Average();
            var time = this.InnerModel.CurrentTime;

            // Collection changes run on the main thread. The values are captured in locals, so the
            // queued action uses this call's numbers. Index is the whole elapsed minute, so 90
            // seconds gives 1.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(new Action(() =>
            {
                // With no device connected, the LFn point gets NaN and leaves a gap, while the
                // average point is still added.
                if (!connectedDevice)
                {
                    this.InnerModel.LFnCollection.Add(new DataPoint
                    {
                        Time = time,
                        Index = (int)currentTime.TotalMinutes,
                        YValue = float.NaN
                    });
                }
                else
                {
                    this.InnerModel.LFnCollection.Add(new DataPoint
                    {
                        Time = time,
                        Index = (int)currentTime.TotalMinutes,
                        YValue = lfNorm
                    });
                }

                this.InnerModel.LFnAvgCollection.Add(new DataPoint
                {
                    Time = time,
                    Index = (int)currentTime.TotalMinutes,
                    YValue = lfnAvg
                });
            }));
        }

        /// <summary>
        /// Every packet goes to the mind-reading and sleep view models. NotifyDataReceived fires,
        /// and true is returned, only when the mind-reading view model returns true.
        /// </summary>
        protected override bool AddDataInner(IDecodeData data)
        {
            var hrv = this.CESViewModel.AddData(data);

            this.SleepViewModel?.AddData(data);

            var bandData = data as DecodeData;
            if (bandData != null)
            {
                this.InnerModel.BloodOxygen = bandData.BloodOxygen;
            }

            if (hrv)
            {
                this.NotifyDataReceived(this.Model);
            }

            return hrv;
        }

        /// <summary>
        /// The base starts first and the children after. Stop reverses this order, stopping the
        /// children before the base.
        /// </summary>
        public override void Start()
        {
            base.Start();

            this.CESViewModel?.Start();
            this.SleepViewModel?.Start();
            this.EnergyViewModel?.Start();
        }

        public override void Stop()
        {
            this.CESViewModel?.Stop();
            this.SleepViewModel?.Stop();
            this.EnergyViewModel?.Stop();

            base.Stop();
        }

        public override void Clear()
        {
            base.Clear();

            // Resetting the carried values makes a NaN at the start of the next session fall back
            // to 0.
            this.PrevLFn = 0;
            _prevLFDivideHF = 0;
            _currentLFnCollection.Clear();

            this.CESViewModel?.Clear();
            this.SleepViewModel?.Clear();
            this.EnergyViewModel?.Clear();
        }
    }
}
