/*
 * Holds the time axis and nervous-balance readings for a training chart: the current LFn value,
 * the LF/HF ratio, a NervousStatus, and two observable DataPoint series for LFn and its average.
 * The axis starts at midnight of the day the model is built, and UpdateMaxTime stretches its end
 * to the training length. Clear resets the readings and empties both series on the UI thread.
 * Start and Stop only toggle IsStarted.
 */
using SelreLix.Core.Mvvm;
using SelreLix.MindBody.Core;
using MindReadingBand.Enums;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace ZennoRia.Models
{
    public class ZennoRiaModel : NotifyPropertyChanged, IMindBodyModel
    {
        protected DateTime _maxTime;
        protected double _interval;
        protected float _lfn;
        protected float _lfDivideHF;
        protected NervousStatus _status;
        public DateTime OriginalTime { get; }
        public DateTime MinTime { get; }
        public DateTime MaxTime
        {
            get => _maxTime;
            set => SetProperty(ref _maxTime, value);
        }
        public double Interval
        {
            get => _interval;
            set => SetProperty(ref _interval, value);
        }
        public float LFn
        {
            get => _lfn;
            set => SetProperty(ref _lfn, value);
        }
        public float LFDivideHF
        {
            get => _lfDivideHF;
            set => SetProperty(ref _lfDivideHF, value);
        }
        public NervousStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }
        public ObservableCollection<DataPoint> LFnCollection { get; } = new ObservableCollection<DataPoint>();
        public ObservableCollection<DataPoint> LFnAvgCollection { get; } = new ObservableCollection<DataPoint>();
        public bool IsStarted { get; protected set; }
        public DateTime CurrentTime { get; set; }
        public byte BloodOxygen { get; set; }
        public ZennoRiaModel()
        {
            // Builds a date-only value from the current local clock, so the axis origin is
            // midnight today and elapsed times map onto it by adding seconds.
            OriginalTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            MinTime = OriginalTime.AddMinutes(1);
            UpdateMaxTime(TimeSpan.FromHours(1));
        }
        /// <summary>
        /// For a one-hour session, MaxTime is OriginalTime plus 3600 seconds and Interval is 60 / 5
        /// = 12, so the range divides into five steps of 12 minutes.
        /// </summary>
        public void UpdateMaxTime(TimeSpan trainingTime)
        {
            MaxTime = OriginalTime.AddSeconds(trainingTime.TotalSeconds);
            Interval = trainingTime.TotalMinutes / 5;
        }
        public void Clear()
        {
            LFn = -1;
            LFDivideHF = 0;
            Status = NervousStatus.Balance;
            // The series are emptied by a post to the main thread, so they may still hold points
            // when Clear returns, while the other fields are already reset.
            Device.BeginInvokeOnMainThread(() =>
            {
                LFnCollection.Clear();
                LFnAvgCollection.Clear();
            });
            BloodOxygen = 0;
        }

        public void Start()
        {
            IsStarted = true;
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }
}
