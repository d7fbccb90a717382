// Stand-in for Xamarin.Forms (not served by any registry here): the text host's main (UI) thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms.Platform.Text
{
    // The app's UI thread: a queue of actions and timers pumped by the launcher, with a SynchronizationContext
    // that posts to it so that awaits started on the main thread continue there.
    public static class MainThread
    {
        private sealed class TimerEntry
        {
            public DateTime Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        private sealed class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Enqueue(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    Enqueue(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                    if (error != null)
                    {
                        throw error;
                    }
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        private static readonly object _lock = new object();
        private static readonly Queue<Action> _queue = new Queue<Action>();
        private static readonly List<TimerEntry> _timers = new List<TimerEntry>();
        private static readonly AutoResetEvent _signal = new AutoResetEvent(false);
        private static Thread _thread;
        private static Context _context;

        // Exceptions thrown by queued work (e.g. from async void methods); default: printed, the loop goes on.
        public static Action<Exception> UnhandledException { get; set; } =
            ex => Console.Error.WriteLine("Unhandled exception on the main thread: " + ex);

        public static bool IsRunning => _thread != null;

        public static bool IsMainThread => _thread != null && Thread.CurrentThread == _thread;

        public static SynchronizationContext SynchronizationContext => _context;

        // Makes the calling thread the main thread.
        public static void Initialize()
        {
            if (_thread != null && _thread != Thread.CurrentThread)
            {
                throw new InvalidOperationException("The main thread is already another thread.");
            }
            _thread = Thread.CurrentThread;
            _context = _context ?? new Context();
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        // Queues an action (runs it at once when no main thread was started, e.g. in tests).
        public static void BeginInvoke(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            if (!IsRunning)
            {
                action();
                return;
            }
            Enqueue(action);
        }

        // Calls back after each interval while the callback returns true.
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (!IsRunning)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }, null, interval, interval);
                return;
            }
            lock (_lock)
            {
                _timers.Add(new TimerEntry { Due = DateTime.UtcNow + interval, Interval = interval, Callback = callback });
            }
            _signal.Set();
        }

        // Initializes, runs the action on the main thread and pumps until the queue is quiet.
        public static void Run(Action action)
        {
            Initialize();
            Enqueue(action);
            RunUntilIdle();
        }

        // Pumps queued work and due timers for the given time.
        public static void RunFor(TimeSpan duration)
        {
            Initialize();
            var end = DateTime.UtcNow + duration;
            while (true)
            {
                RunPending();
                var now = DateTime.UtcNow;
                if (now >= end)
                {
                    return;
                }
                Wait(end - now);
            }
        }

        // Pumps until nothing has run for `quiet` (default 300 ms); timers due later do not count.
        public static void RunUntilIdle(TimeSpan? quiet = null)
        {
            Initialize();
            var quietTime = quiet ?? TimeSpan.FromMilliseconds(300);
            var last = DateTime.UtcNow;
            while (true)
            {
                if (RunPending())
                {
                    last = DateTime.UtcNow;
                    continue;
                }
                var left = quietTime - (DateTime.UtcNow - last);
                if (left <= TimeSpan.Zero)
                {
                    return;
                }
                Wait(left);
            }
        }

        // Pumps until the condition holds (checked after each round), or the timeout passes.
        public static bool RunUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            Initialize();
            var end = timeout.HasValue ? DateTime.UtcNow + timeout.Value : DateTime.MaxValue;
            while (true)
            {
                RunPending();
                if (condition())
                {
                    return true;
                }
                var now = DateTime.UtcNow;
                if (now >= end)
                {
                    return false;
                }
                Wait(TimeSpan.FromMilliseconds(Math.Min(50, (end - now).TotalMilliseconds)));
            }
        }

        // Wakes a waiting pump (e.g. from an input thread).
        public static void Wake()
        {
            _signal.Set();
        }

        // Runs everything queued and every due timer once; true when something ran.
        public static bool RunPending()
        {
            bool ran = false;
            while (true)
            {
                Action action;
                lock (_lock)
                {
                    if (_queue.Count == 0)
                    {
                        break;
                    }
                    action = _queue.Dequeue();
                }
                ran = true;
                Execute(action);
            }
            List<TimerEntry> due;
            var now = DateTime.UtcNow;
            lock (_lock)
            {
                due = _timers.Where(t => t.Due <= now).ToList();
            }
            foreach (var timer in due)
            {
                ran = true;
                bool again = false;
                Execute(() => again = timer.Callback());
                lock (_lock)
                {
                    if (again)
                    {
                        timer.Due = DateTime.UtcNow + timer.Interval;
                    }
                    else
                    {
                        _timers.Remove(timer);
                    }
                }
            }
            return ran;
        }

        private static void Enqueue(Action action)
        {
            lock (_lock)
            {
                _queue.Enqueue(action);
            }
            _signal.Set();
        }

        private static void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                UnhandledException?.Invoke(ex);
            }
        }

        private static void Wait(TimeSpan max)
        {
            DateTime? next;
            lock (_lock)
            {
                if (_queue.Count > 0)
                {
                    return;
                }
                next = _timers.Count > 0 ? _timers.Min(t => t.Due) : (DateTime?)null;
            }
            var wait = max;
            if (next.HasValue)
            {
                var untilTimer = next.Value - DateTime.UtcNow;
                if (untilTimer < wait)
                {
                    wait = untilTimer;
                }
            }
            if (wait > TimeSpan.Zero)
            {
                _signal.WaitOne(wait);
            }
        }
    }
}
