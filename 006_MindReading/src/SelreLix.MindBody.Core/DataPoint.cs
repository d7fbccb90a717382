using System;
using SelreLix.Core.Mvvm;

namespace SelreLix.MindBody.Core
{
    /// <summary>
    /// One point of a chart series.
    /// </summary>
    public class DataPoint : NotifyPropertyChanged
    {
        private DateTime _time;
        public DateTime Time { get => _time; set => SetProperty(ref _time, value); }

        private int _index;
        public int Index { get => _index; set => SetProperty(ref _index, value); }

        private double _yValue;
        public double YValue { get => _yValue; set => SetProperty(ref _yValue, value); }

        private string _title;
        public string Title { get => _title; set => SetProperty(ref _title, value); }
    }
}
