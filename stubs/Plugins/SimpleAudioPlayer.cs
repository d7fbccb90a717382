// Stand-in for Plugin.SimpleAudioPlayer: prints what it plays; a clip lasts a short simulated time on the main thread's timers.
using System;
using System.Diagnostics;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer : IDisposable
    {
        event EventHandler PlaybackEnded;

        double Duration { get; }

        double Volume { get; set; }

        bool IsPlaying { get; }

        bool Loop { get; set; }

        bool Load(Stream audioStream);

        bool Load(string fileName);

        void Play();

        void Pause();

        void Stop();
    }

    public static class CrossSimpleAudioPlayer
    {
        static readonly Lazy<ISimpleAudioPlayer> Shared = new Lazy<ISimpleAudioPlayer>(CreateSimpleAudioPlayer);

        public static ISimpleAudioPlayer Current => Shared.Value;

        public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new TextAudioPlayer();
    }

    class TextAudioPlayer : ISimpleAudioPlayer
    {
        // how long every clip lasts here
        internal static readonly TimeSpan SimulatedDuration = TimeSpan.FromSeconds(1);

        readonly Stopwatch _clock = new Stopwatch();
        string _name;
        double _position;
        int _run; // ends the timer of an older play

        public event EventHandler PlaybackEnded;

        public double Duration => _name == null ? 0 : SimulatedDuration.TotalSeconds;

        // seconds played of the clip
        double Position => Math.Min(Duration, _position + _clock.Elapsed.TotalSeconds);

        public double Volume { get; set; } = 0.5;

        public bool IsPlaying { get; private set; }

        public bool Loop { get; set; }

        public bool Load(Stream audioStream)
        {
            if (audioStream == null)
            {
                return false;
            }
            using (var copy = new MemoryStream())
            {
                audioStream.CopyTo(copy);
                if (copy.Length == 0)
                {
                    return false;
                }
                return Loaded(audioStream is FileStream file ? Path.GetFileName(file.Name) : $"stream of {copy.Length} bytes");
            }
        }

        public bool Load(string fileName)
        {
            return File.Exists(fileName) && Loaded(Path.GetFileName(fileName));
        }

        bool Loaded(string name)
        {
            Halt();
            _position = 0;
            _name = name;
            return true;
        }

        public void Play()
        {
            if (_name == null || IsPlaying)
            {
                return;
            }
            if (_position >= Duration)
            {
                _position = 0;
            }
            IsPlaying = true;
            _clock.Restart();
            TextConsole.Write($"[audio] play {_name}");
            var run = ++_run;
            Device.StartTimer(TimeSpan.FromSeconds(Duration - _position), () =>
            {
                if (run == _run)
                {
                    Ended();
                }
                return false;
            });
        }

        void Ended()
        {
            Halt();
            _position = 0;
            if (Loop)
            {
                Play();
                return;
            }
            TextConsole.Write($"[audio] ended {_name}");
            PlaybackEnded?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            if (IsPlaying)
            {
                _position = Position;
                Halt();
                TextConsole.Write($"[audio] pause {_name}");
            }
        }

        public void Stop()
        {
            if (IsPlaying || _position > 0)
            {
                TextConsole.Write($"[audio] stop {_name}");
            }
            Halt();
            _position = 0;
        }

        void Halt()
        {
            _run++;
            IsPlaying = false;
            _clock.Reset();
        }

        public void Dispose()
        {
            Halt();
            _name = null;
        }
    }
}
