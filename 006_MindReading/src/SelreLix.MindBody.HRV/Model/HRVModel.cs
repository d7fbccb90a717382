using SelreLix.Core.Mvvm;
using SelreLix.MindBody.Core;

namespace SelreLix.MindBody.HRV.Model
{
    /// <summary>
    /// HRV indices of the current analysis window. Intervals in ms, rates in bpm, powers in ms², norms in %.
    /// </summary>
    public class HRVModel : NotifyPropertyChanged, IMindBodyModel
    {
        public bool IsStarted { get; protected set; }

        private double _meanRate, _sdnn, _rmssd, _sdsd, _pnn50, _vli, _vai, _sd1, _sd2, _heartRate, _heartRateBase;
        private float _tp, _vlf, _lf, _hf, _lfNorm, _hfNorm, _lfDivideHF;

        /// <summary>平均心率, 60000 / mean RR</summary>
        public double MeanRate { get => _meanRate; internal set => SetProperty(ref _meanRate, value); }
        public double SDNN { get => _sdnn; internal set => SetProperty(ref _sdnn, value); }
        public double RMSSD { get => _rmssd; internal set => SetProperty(ref _rmssd, value); }
        public double SDSD { get => _sdsd; internal set => SetProperty(ref _sdsd, value); }
        public double PNN50 { get => _pnn50; internal set => SetProperty(ref _pnn50, value); }
        /// <summary>Poincaré vector length index (ms)</summary>
        public double VLI { get => _vli; internal set => SetProperty(ref _vli, value); }
        /// <summary>Poincaré vector angle index (degrees)</summary>
        public double VAI { get => _vai; internal set => SetProperty(ref _vai, value); }
        public double SD1 { get => _sd1; internal set => SetProperty(ref _sd1, value); }
        public double SD2 { get => _sd2; internal set => SetProperty(ref _sd2, value); }
        /// <summary>最新心率</summary>
        public double HeartRate { get => _heartRate; internal set => SetProperty(ref _heartRate, value); }
        /// <summary>基线心率: mean of <see cref="MeanRate"/> over the first updates</summary>
        public double HeartRateBase { get => _heartRateBase; internal set => SetProperty(ref _heartRateBase, value); }

        public float TP { get => _tp; internal set => SetProperty(ref _tp, value); }
        public float VLF { get => _vlf; internal set => SetProperty(ref _vlf, value); }
        public float LF { get => _lf; internal set => SetProperty(ref _lf, value); }
        public float HF { get => _hf; internal set => SetProperty(ref _hf, value); }
        /// <summary>LF / (LF + HF) * 100, NaN without LF and HF power</summary>
        public float LFNorm { get => _lfNorm; internal set => SetProperty(ref _lfNorm, value); }
        /// <summary>HF / (LF + HF) * 100, NaN without LF and HF power</summary>
        public float HFnorm { get => _hfNorm; internal set => SetProperty(ref _hfNorm, value); }
        /// <summary>LF / HF, NaN without HF power</summary>
        public float LFDivideHF { get => _lfDivideHF; internal set => SetProperty(ref _lfDivideHF, value); }

        public void Clear()
        {
            MeanRate = SDNN = RMSSD = SDSD = PNN50 = VLI = VAI = SD1 = SD2 = HeartRate = HeartRateBase = 0;
            TP = VLF = LF = HF = LFNorm = HFnorm = LFDivideHF = 0;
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
