using System;
using System.Diagnostics;
using System.Threading;

namespace SelreLix.MindBody.Core
{
    /// <summary>
    /// Timer-driven <see cref="IProcessController"/>: the position grows by <see cref="Interval"/> each tick until
    /// the count-down is reached (zero or less: until <see cref="Stop"/>). Ticks never overlap and do not drift.
    /// </summary>
    public class DefaultProcessController : IProcessController, IDisposable
    {
        private readonly object _sync = new object();
        private readonly Stopwatch _watch = new Stopwatch();
        private Timer _timer;
        private int _generation, _interval;
        private long _ticks;

        /// <summary>Tick interval in milliseconds, taken at <see cref="Start"/>.</summary>
        public int Interval { get; set; } = 1000;

        public DateTime StartTime { get; private set; }

        public TimeSpan CountDown { get; private set; }

        public TimeSpan Position { get; private set; }

        public bool IsCompleted => CountDown > TimeSpan.Zero && Position >= CountDown;

        public event EventHandler<ProcessPositionChangedEventArgs> PositionChanged;

        /// <param name="countDown">Total duration; zero or less = no limit.</param>
        /// <param name="current">Position to start from.</param>
        public void Start(DateTime start, TimeSpan countDown, TimeSpan current)
        {
            lock (_sync)
            {
                StopTimer();
                StartTime = start;
                CountDown = countDown;
                Position = current;
                _interval = Math.Max(1, Interval);
                _ticks = 0;
                _watch.Restart();
                _timer = new Timer(OnTick, _generation, _interval, Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (_sync)
                StopTimer();
        }

        public void Dispose() => Stop();

        private void StopTimer()
        {
            _timer?.Dispose();
            _timer = null;
            _generation++;
        }

        private void OnTick(object generation)
        {
            TimeSpan position;
            lock (_sync)
            {
                if ((int)generation != _generation)
                    return;
                _ticks++;
                Position += TimeSpan.FromMilliseconds(_interval);
                if (IsCompleted)
                {
                    Position = CountDown;
                    StopTimer();
                }
                position = Position;
            }
            try
            {
                PositionChanged?.Invoke(this, new ProcessPositionChangedEventArgs(position));
            }
            finally
            {
                lock (_sync)
                {
                    if ((int)generation == _generation)
                        _timer.Change(Math.Max(0, (_ticks + 1) * _interval - _watch.ElapsedMilliseconds), Timeout.Infinite);
                }
            }
        }
    }
}
