using System;
using SelreLix.Core.Codec;
using SelreLix.MindBody.Core;
using SelreLix.MindBody.HRV.Codec;
using SelreLix.MindBody.HRV.Model;
using SelreLix.MindBody.HRV.Process;

namespace SelreLix.MindBody.HRV.ViewModel
{
    /// <summary>
    /// HRV evaluation: collects RR intervals of <see cref="HRVDecodeData"/>; on each tick of the process controller
    /// that enters a new <see cref="UpdateSeconds"/> slot of the position it recomputes the model over the last
    /// 5 minutes of RR, raises <see cref="HRVDataUpdated"/>, then adds the mean heart rate to the base value.
    /// </summary>
    public class HRVViewModel : DefaultMindBodyViewModelBase<HRVModel>
    {
        public const int UpdateSeconds = 10;

        private long _lastSlot;

        /// <param name="collectBaseValue">Whether to collect the base heart rate.</param>
        /// <param name="baseValueCount">Number of updates that form the base heart rate.</param>
        public HRVViewModel(IProcessController processController, bool collectBaseValue, int baseValueCount)
            : base(processController)
        {
            HRVProcess = new HRVProcessor(InnerModel);
            ReplyProcess = new ReplyProcessor(InnerModel, collectBaseValue, baseValueCount);
        }

        public HRVProcessor HRVProcess { get; }

        public ReplyProcessor ReplyProcess { get; }

        /// <summary>Whether the breathing signal is valid; kept for the callers, the analysis does not use it.</summary>
        public bool IsBreathingValid { get; set; } = true;

        public event EventHandler<DataUpdatedEventArgs> HRVDataUpdated;

        protected override bool AddDataInner(IDecodeData data)
        {
            return data is HRVDecodeData hrv && HRVProcess.AddRR(hrv.HeartBeatInterphase, hrv.HeartRate);
        }

        private void ProcessController_PositionChanged(object sender, ProcessPositionChangedEventArgs e)
        {
            long slot = (long)Math.Floor(e.Position.TotalSeconds / UpdateSeconds);
            if (slot == _lastSlot || !IsStarted)
                return;
            _lastSlot = slot;
            if (HRVProcess.Calculate())
            {
                HRVDataUpdated?.Invoke(this, new DataUpdatedEventArgs(InnerModel));
                ReplyProcess.Add(InnerModel.MeanRate);
            }
        }

        public override void Start()
        {
            base.Start();
            _lastSlot = 0;
            if (ProcessController != null)
            {
                ProcessController.PositionChanged -= ProcessController_PositionChanged;
                ProcessController.PositionChanged += ProcessController_PositionChanged;
            }
        }

        public override void Stop()
        {
            if (ProcessController != null)
                ProcessController.PositionChanged -= ProcessController_PositionChanged;
            base.Stop();
        }

        public override void Clear()
        {
            base.Clear();
            HRVProcess.Clear();
            ReplyProcess.Clear();
            _lastSlot = 0;
        }
    }
}
