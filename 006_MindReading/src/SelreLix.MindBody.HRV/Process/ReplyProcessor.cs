using System;
using System.Collections.Generic;
using System.Linq;
using SelreLix.MindBody.HRV.Model;

namespace SelreLix.MindBody.HRV.Process
{
    /// <summary>
    /// Base heart rate: <see cref="HRVModel.HeartRateBase"/> = mean of the mean heart rate of the first
    /// <see cref="BaseValueCount"/> updates, if <see cref="CollectBaseValue"/>.
    /// </summary>
    public class ReplyProcessor
    {
        private readonly HRVModel _model;
        private readonly List<double> _values = new List<double>();

        public ReplyProcessor(HRVModel model, bool collectBaseValue, int baseValueCount)
        {
            _model = model;
            CollectBaseValue = collectBaseValue;
            BaseValueCount = Math.Max(1, baseValueCount);
        }

        public bool CollectBaseValue { get; }

        public int BaseValueCount { get; }

        public bool HasBaseValue { get; private set; }

        public bool CanCollectBaseValue => CollectBaseValue && !HasBaseValue;

        public void Add(double meanRate)
        {
            if (!CanCollectBaseValue || !(meanRate > 0))
                return;
            _values.Add(meanRate);
            if (_values.Count >= BaseValueCount)
            {
                _model.HeartRateBase = _values.Average();
                HasBaseValue = true;
            }
        }

        public void Clear()
        {
            _values.Clear();
            HasBaseValue = false;
        }
    }
}
