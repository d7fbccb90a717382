/*
 * Holds the live values and chart series for a sleep session and tells listeners when they change.
 * AddBMColumn copies the five raw body-movement values and the battery level from a decoded band
 * packet into BM1 to BM5 and Power, and slides a 25-point window held in MinBodyMovementIndex and
 * MaxBodyMovementIndex. Power also sets a battery status text. Clear resets the series, the window
 * and the battery values on the UI thread, while Start and Stop only flip IsStarted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelreLix.Core.Mvvm;
using SelreLix.MindBody.Core;
using Xamarin.Forms;

namespace ZennoRia.Models
{
    /// <summary>
    /// 睡眠数据模型
    /// </summary>
    public class SleepModel : NotifyPropertyChanged, IMindBodyModel
    {
        public bool IsStarted { get; protected set; }

        /// <summary>
        /// Width of the body-movement window: 25 points, which matches the initial window of 0 to
        /// 24.
        /// </summary>
        protected const int _bodyMovementCollectionCount = 5 * 5;

        #region 图表赋值区
        /// <summary>
        /// 设备当前显示的时间
        /// </summary>
        /// <value>The current time.</value>
        public DateTime CurrentTime { get; set; }
        /// <summary>
        /// 起始时间
        /// </summary>
        /// <value>The original time.</value>
        public DateTime OriginalTime { get; }

        protected double _amplitudeSign;
        public double AmplitudeSign
        {
            get => _amplitudeSign;
            set => SetProperty(ref _amplitudeSign, value);
        }

        protected double _rate1;
        public double Rate1
        {
            get => _rate1;
            set => SetProperty(ref _rate1, value);
        }

        protected double _rate2;
        public double Rate2
        {
            get => _rate2;
            set => SetProperty(ref _rate2, value);
        }

        protected double _highWave;
        /// <summary>
        /// 高频谱参数
        /// </summary>
        /// <value>The high wave.</value>
        public double HighWave
        {
            get => _highWave;
            set
            {
                SetProperty(ref _highWave, value);
            }
        }

        /// <summary>
        /// These series are created once and never replaced, so Clear empties them in place and
        /// anything holding them keeps valid references.
        /// </summary>
        public ObservableCollection<DataPoint> AmplitudeSignCollection { get; } = new ObservableCollection<DataPoint>();
        public ObservableCollection<DataPoint> Rate1Collection { get; } = new ObservableCollection<DataPoint>();
        public ObservableCollection<DataPoint> Rate2Collection { get; } = new ObservableCollection<DataPoint>();
        public ObservableCollection<DataPoint> HighWaveCollection { get; } = new ObservableCollection<DataPoint>();
        public ObservableCollection<DataPoint> LowWaveCollection { get; } = new ObservableCollection<DataPoint>();
        public ObservableCollection<DataPoint> SleepStagesCollection { get; } = new ObservableCollection<DataPoint>();

        protected double _lowWave;
        /// <summary>
        /// 低频谱参数
        /// </summary>
        /// <value>The low wave.</value>
        public double LowWave
        {
            get => _lowWave;
            set => SetProperty(ref _lowWave, value);
        }

        private double _minBodyMovementIndex;
        /// <summary>
        /// 体动最小显示值
        /// </summary>
        /// <value>The minimum index of the body movement.</value>
        public double MinBodyMovementIndex
        {
            get => _minBodyMovementIndex;
            set => SetProperty(ref _minBodyMovementIndex, value);
        }

        /// <summary>
        /// Starts at 24 with the minimum at 0, giving 25 slots before the window begins to slide.
        /// </summary>
        private double _maxBodyMovementIndex = 24;
        /// <summary>
        /// 体动最大显示值
        /// </summary>
        /// <value>The maximum index of the body movement.</value>
        public double MaxBodyMovementIndex
        {
            get => _maxBodyMovementIndex;
            set => SetProperty(ref _maxBodyMovementIndex, value);
        }

        /// <summary>
        /// 体动集合
        /// </summary>
        /// <value>The body movement collection.</value>
        public ObservableCollection<DataPoint> BodyMovementCollection { get; set; }

        /// <summary>
        /// 体动集合（柱状图专用）
        /// </summary>
        /// <value>The body movement collection.</value>
        public List<ObservableCollection<DataPoint>> BMColumnCollection { get; set; }

        protected int _bm1;
        public int BM1
        {
            get => _bm1;
            set => SetProperty(ref _bm1, value);
        }

        protected int _bm2;
        public int BM2
        {
            get => _bm2;
            set => SetProperty(ref _bm2, value);
        }

        protected int _bm3;
        public int BM3
        {
            get => _bm3;
            set => SetProperty(ref _bm3, value);
        }

        protected int _bm4;
        public int BM4
        {
            get => _bm4;
            set => SetProperty(ref _bm4, value);
        }

        protected int _bm5;
        public int BM5
        {
            get => _bm5;
            set => SetProperty(ref _bm5, value);
        }

        private byte _power;
        /// <summary>
        /// 手环电量
        /// </summary>
        /// <value>The power.</value>
        public byte Power
        {
            get => _power;
            set
            {
                // PowerStr changes only when the level changes. Below 185 gives the low-charge
                // warning, 185 to 194 the low text, 195 to 204 the normal text, and 205 or more
                // the ample text; for example, 190 gives the low text.
                if (SetProperty(ref _power, value))
                {
                    if (value < 185) PowerStr = "电量低，及时补充";
                    else if (value < 195) PowerStr = "电量偏低";
                    else if (value < 205) PowerStr = "电量正常";
                    else PowerStr = "电量充足";
                }
            }
        }

        private string _powerStr;
        public string PowerStr
        {
            get => _powerStr;
            set => SetProperty(ref _powerStr, value);
        }
        #endregion

        public SleepModel()
        {
            // Midnight of the local day the model is created on; it is get-only, and Clear leaves
            // it unchanged.
            OriginalTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            BodyMovementCollection = new ObservableCollection<DataPoint>();
            // Five series, the same number as the raw values AddBMColumn reads; Clear relies on
            // the list keeping this size.
            BMColumnCollection = new List<ObservableCollection<DataPoint>>
                {
                    new ObservableCollection<DataPoint>(),
                    new ObservableCollection<DataPoint>(),
                    new ObservableCollection<DataPoint>(),
                    new ObservableCollection<DataPoint>(),
                    new ObservableCollection<DataPoint>()
                };

            Power = 0;
        }

        /// <summary>
        /// 添加体动柱状数据，20201028
        /// </summary>
        /// <param name="sleepBandDecodeData">Sleep band decode data.</param>
        public void AddBMColumn(Data.SleepBandDecodeData sleepBandDecodeData)
        {
            // While the window has not slid (maximum below 25), x is the point count of the first
            // column series; afterwards it is one past the current maximum. Example: maximum 24
            // with 25 points gives x = 25 and a window of 1 to 25; the next call gives 26 and a
            // window of 2 to 26.
            var xValue = (int)(MaxBodyMovementIndex >= _bodyMovementCollectionCount ? MaxBodyMovementIndex + 1 : BMColumnCollection[0].Count);

            // Needs at least five entries, because the List indexer throws
            // ArgumentOutOfRangeException on a shorter list.
            var list = sleepBandDecodeData.BodyMovementRawDataCollection;

            BM1 = list[0];
            BM2 = list[1];
            BM3 = list[2];
            BM4 = list[3];
            BM5 = list[4];

            // Goes through the Power setter, so the status text is refreshed whenever the level
            // changes.
            Power = sleepBandDecodeData.Power;

            // Below 25 the window stays at 0 to 24; this method adds no points, so x grows before
            // the slide only as points reach the first series.
            if (xValue >= _bodyMovementCollectionCount)
            {
                MaxBodyMovementIndex = xValue;
                MinBodyMovementIndex = MaxBodyMovementIndex - _bodyMovementCollectionCount + 1;
            }
        }

        public void Clear()
        {
            // Queued to the main thread, so Clear returns before anything is actually reset.
            Device.BeginInvokeOnMainThread(() =>
            {
                //人体数据 20201027
                Power = 0;
                // Set after Power so that any low-charge text produced by Power = 0 is replaced
                // with an empty string.
                PowerStr = string.Empty;

                //图表数据清空
                AmplitudeSignCollection.Clear();
                Rate1Collection.Clear();
                Rate2Collection.Clear();
                HighWaveCollection.Clear();
                LowWaveCollection.Clear();
                SleepStagesCollection.Clear();

                //图表数据清空
                MinBodyMovementIndex = 0;
                // Restores the initial 0 to 24 window, so AddBMColumn again takes x from the
                // series count.
                MaxBodyMovementIndex = 24;
                BodyMovementCollection.Clear();
                //体动柱状图合并返回最新五段的数据
                for (var i = 0; i < BMColumnCollection.Count; i++)
                {
                    // Each series is emptied but the list keeps all five, so AddBMColumn's index 0
                    // stays valid.
                    BMColumnCollection[i].Clear();
                }
            });
        }

        public void Start()
        {
            // Only the flag changes; no series or value is touched.
            IsStarted = true;
        }

        public void Stop()
        {
            IsStarted = false;
        }
    }
}
