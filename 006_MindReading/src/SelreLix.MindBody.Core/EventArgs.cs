using System;

namespace SelreLix.MindBody.Core
{
    public class ProcessPositionChangedEventArgs : EventArgs
    {
        public ProcessPositionChangedEventArgs(TimeSpan position) { Position = position; }

        public TimeSpan Position { get; }
    }

    public class DataUpdatedEventArgs : EventArgs
    {
        public DataUpdatedEventArgs(object data = null) { Data = data; }

        /// <summary>The updated model (or other data), may be null.</summary>
        public object Data { get; }
    }
}
