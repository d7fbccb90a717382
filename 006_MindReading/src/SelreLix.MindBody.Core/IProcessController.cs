using System;

namespace SelreLix.MindBody.Core
{
    /// <summary>
    /// Clock of an evaluation: raises <see cref="PositionChanged"/> every <see cref="Interval"/> milliseconds.
    /// </summary>
    public interface IProcessController
    {
        /// <summary>Tick interval in milliseconds.</summary>
        int Interval { get; }

        DateTime StartTime { get; }

        /// <summary>Elapsed time since the start.</summary>
        TimeSpan Position { get; }

        /// <summary>True once the count-down duration has been reached.</summary>
        bool IsCompleted { get; }

        event EventHandler<ProcessPositionChangedEventArgs> PositionChanged;
    }
}
