namespace SelreLix.MindBody.Core
{
    /// <summary>
    /// Model of one mind-body evaluation, started, stopped and cleared by its view model.
    /// </summary>
    public interface IMindBodyModel
    {
        bool IsStarted { get; }

        void Clear();

        void Start();

        void Stop();
    }
}
