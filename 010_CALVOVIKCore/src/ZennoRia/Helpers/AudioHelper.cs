/*
 * Plays queued sound clips and spoken text one at a time through one shared instance. Start,
 * AddAudio and AddAudioCollection append AudioInfo items to a list under a lock and then call
 * PlayAudio, which starts the head item only when nothing is already playing. The head stays in
 * the list until EndPlayAudio removes it and starts the next one. A clip finishes through the
 * player's PlaybackEnded event, speech finishes when SpeakAsync returns, and a failure ends its
 * item the same way. Volume is applied to both the clip player and the speech options.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using SelreLix.Core.Mvvm;
using SelreLix.MindBody.Core;
using MindReadingBand.Helpers;
using MindReadingBand.Helpers.Audio;
using Plugin.SimpleAudioPlayer;
using ZennoRia.Models;
using Xamarin.Essentials;
using ZennoRia.Enums;

namespace ZennoRia.Helpers
{
    /// <summary>
    /// 音频播放助手
    /// </summary>
    public class AudioHelper : NotifyPropertyChanged
    {
        private static AudioHelper _instance;
        /// <summary>
        /// Created on first access and reused afterwards; the constructor is protected, so outside
        /// subclasses this property is the way to get an instance.
        /// </summary>
        public static AudioHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AudioHelper();
                }

                return _instance;
            }
        }

        //AudioCreator 匹配
        public int ModeIndex { get; set; }

        //AudioCreator 匹配
        public EnergyMode EnergyMode { get; set; }

        /// <summary>
        /// Taken from CrossSimpleAudioPlayer.Current and reused for every clip, each clip being
        /// loaded into it in turn.
        /// </summary>
        protected ISimpleAudioPlayer player;
        /// <summary>
        /// Playback queue guarded by lock(this); the item at index 0 is the one playing or about to
        /// play, and it is removed only after it finishes.
        /// </summary>
        List<AudioInfo> AudioCollection { get; set; }

        protected double _volume;
        /// <summary>
        /// 播放语音音量
        /// </summary>
        /// <value>The volume.</value>
        public double Volume
        {
            get => _volume;
            set
            {
                // ChangeVolume runs only when SetProperty reports a change, so assigning the same
                // value again leaves the player alone.
                if (SetProperty(ref _volume, value))
                {
                    ChangeVolume(_volume);
                }
            }
        }

        protected double _resumeVolume;
        public void Mute()
        {
            // A second Mute before ResumeVolume stores 0 here, so the later ResumeVolume restores
            // 0.
            _resumeVolume = Volume;
            Volume = 0;
        }

        public void ResumeVolume()
        {
            Volume = _resumeVolume;
        }

        public AudioCreatorBase AudioCreator { get; protected set; }

        SpeechOptions _speechOptions;
        /// <summary>
        /// True from when PlayAudio claims the head item until EndPlayAudio or Stop clears it; it
        /// keeps a second PlayAudio call from starting over a running item.
        /// </summary>
        bool _isPlaying;

        protected TimeSpan _currentTime;

        protected AudioHelper()
        {
            AudioCollection = new List<AudioInfo>();

            player = CrossSimpleAudioPlayer.Current;
            player.PlaybackEnded += Player_PlaybackEnded;

            _speechOptions = new SpeechOptions();
            // Setting 1 over the field's initial 0 goes through the setter, so the player and the
            // speech options both receive the starting volume.
            Volume = 1;
        }

        async void Player_PlaybackEnded(object sender, EventArgs e)
        {
            player.Stop();

            // Leaves a 200 ms gap before the finished head item is removed and the next one
            // starts.
            await Task.Delay(200);
            EndPlayAudio(AudioCollection.FirstOrDefault());
        }

        public void Start(EnergyMode energyMode)
        {
            EnergyMode = energyMode;
            // The enum's numeric value is reused as the mode index handed to the audio creator.
            ModeIndex = (int)energyMode;

            AudioCreator = AudioCreatorFactory.CreateAudioPlayer(energyMode);
            AudioCreator.ModeIndex = ModeIndex;

            lock (this)
            {
                // Appended after anything already queued, because Start does not clear the queue
                // first.
                AudioCollection.AddRange(AudioCreator
                    .Start()
                    .Select(a => new AudioInfo
                    {
                        Type = AudioType.Audio,
                        Content = a
                    }));
            }

            PlayAudio();
        }

        public void AddAudio(string audio)
        {
            lock (this)
            {
                AudioCollection.Add(new AudioInfo
                {
                    Type = AudioType.Audio,
                    Content = audio
                });
            }

            PlayAudio();
        }

        /// <summary>
        /// 纯粹Audio放到一个播放器队列里
        /// 语音单独建立播放器
        /// </summary>
        /// <param name="audioCollection">Audio collection.</param>
        /// <param name="speechString">Speech string.</param>
        public void AddAudioCollection(List<string> audioCollection, string speechString)
        {
            lock (this)
            {
                if (audioCollection.Count > 0)
                {
                    AudioCollection.AddRange(audioCollection.Select(a => new AudioInfo
                    {
                        Type = AudioType.Audio,
                        Content = a
                    }));
                }

                // The speech item goes in after the clips, so it is spoken last; a null or empty
                // string adds nothing.
                if (!string.IsNullOrEmpty(speechString))
                {
                    AudioCollection.Add(new AudioInfo
                    {
                        Type = AudioType.Speech,
                        Content = speechString
                    });
                }
            }

            PlayAudio();
        }

        /// <summary>
        /// Callers here do not await it; for a clip it returns as soon as Play has been called.
        /// </summary>
        protected async Task PlayAudio()
        {
            var audioInfo = default(AudioInfo);

            lock (this)
            {
                // The head is read but not removed, so Player_PlaybackEnded later finds the same
                // item at the head.
                audioInfo = AudioCollection.FirstOrDefault();

                if (audioInfo == null || _isPlaying)
                {
                    return;
                }

                _isPlaying = true;
            }

            try
            {
                switch (audioInfo.Type)
                {
                    case AudioType.Audio:   // 音频播放

                        var stream = GetStreamFromFile(audioInfo.Content);

                        // A missing resource yields a null stream; the item is ended at once so
                        // the queue moves on.
                        if (stream == null || !player.Load(stream))
                        {
                            EndPlayAudio(audioInfo);
                            return;
                        }

                        player.Play();

                        break;
                    case AudioType.Speech:   // 实时语音播放
                        // Speech raises no PlaybackEnded, so the item is ended here once
                        // SpeakAsync completes.
                        await TextToSpeech.SpeakAsync(audioInfo.Content, _speechOptions);
                        EndPlayAudio(audioInfo);
                        break;
                }
            }
            catch
            {
                // Any exception drops the item and clears _isPlaying, so one bad entry cannot
                // stall the queue.
                EndPlayAudio(audioInfo);
            }
        }

        void EndPlayAudio(AudioInfo audioInfo)
        {
            lock (this)
            {
                // The null and Contains checks make this harmless after Stop has already cleared
                // the queue.
                if (audioInfo != null && AudioCollection.Contains(audioInfo))
                {
                    AudioCollection.Remove(audioInfo);
                }

                _isPlaying = false;
            }

            // Chains to the next item; on an empty queue PlayAudio just returns.
            PlayAudio();
        }

        protected System.IO.Stream GetStreamFromFile(string fileName)
        {
            var assembly = typeof(SleepInterventionSystem.App).GetTypeInfo().Assembly;
            // For fileName "x" the name looked up is "CALVOVIK.Core.Assets.x.ogg";
            // GetManifestResourceStream returns null when no embedded resource has that name.
            return assembly.GetManifestResourceStream("CALVOVIK.Core.Assets." + fileName + ".ogg");
        }

        public void Stop()
        {
            lock (this)
            {
                // Pending items and the playing clip are dropped and _isPlaying cleared, so the
                // closing clips start at once; with no prior Start, AudioCreator is null and Stop
                // only falls silent.
                AudioCollection.Clear();
                player.Stop();
                _isPlaying = false;
                // 播放结束语
                if (AudioCreator != null)
                {
                    AudioCollection.AddRange(AudioCreator
                        .Stop()
                        .Select(a => new AudioInfo
                        {
                            Type = AudioType.Audio,
                            Content = a
                        }));

                    PlayAudio();
                }
            }
        }

        /// <summary>
        /// 使个性化播放调用
        /// </summary>
        /// <param name="volume">Volume.</param>
        public void ChangeVolume(double volume)
        {
            player.Volume = volume;
            // SpeechOptions.Volume is a float, hence the cast.
            _speechOptions.Volume = (float)volume; 
        }
    }

    /// <summary>
    /// 音频信息
    /// </summary>
    class AudioInfo
    {
        /// <summary>
        /// 音频类型
        /// </summary>
        /// <value>The type.</value>
        internal AudioType Type { get; set; }

        /// <summary>
        /// 音频内容
        /// </summary>
        /// <value>The content.</value>
        internal string Content { get; set; }
    }
}
