using System;
using SelreLix.Core.Codec;

namespace SelreLix.MindBody.Core
{
    /// <summary>
    /// Base of the mind-body view models: owns the model (created before the derived constructor runs) and the
    /// optional process controller; data is passed on only while started.
    /// </summary>
    public abstract class DefaultMindBodyViewModelBase<TModel> where TModel : IMindBodyModel, new()
    {
        protected DefaultMindBodyViewModelBase() : this(null)
        {
        }

        protected DefaultMindBodyViewModelBase(IProcessController processController)
        {
            ProcessController = processController;
            InnerModel = new TModel();
        }

        public TModel InnerModel { get; protected set; }

        public TModel Model => InnerModel;

        public IProcessController ProcessController { get; protected set; }

        public bool IsStarted { get; protected set; }

        public event EventHandler<DataUpdatedEventArgs> DataReceived;

        protected void NotifyDataReceived(object data) => DataReceived?.Invoke(this, new DataUpdatedEventArgs(data));

        /// <summary>False when not started or the data is not accepted.</summary>
        public bool AddData(IDecodeData data) => data != null && IsStarted && AddDataInner(data);

        protected abstract bool AddDataInner(IDecodeData data);

        public virtual void Start()
        {
            InnerModel.Start();
            IsStarted = true;
        }

        public virtual void Stop()
        {
            IsStarted = false;
            InnerModel.Stop();
        }

        public virtual void Clear()
        {
            InnerModel.Clear();
        }
    }
}
