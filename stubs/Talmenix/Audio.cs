// Stand-in for the maker's Talmenix runtime library: the audio manager keeps the playing clips by key and prints what it plays; no sound is output.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace Talmenix.CodingTools
{
    public enum AudioPlayMode
    {
        Once,
        OnceIfExist,
        OnlyPlayOne,
        OnlyOne,
        Single,
        SingleLater,
        Repeat,
        反复循环,
        Restart,
        REPLACE,
        Next,
        Queue,
        Cancel,
        CancelCurrent,
        CancelOld,
        Force,
        Overlay,
        OverlapSelf,
        WithOthers,
        DontDestroy,
        DontDestroyAndConflict,
        AutoStopWhenSwap,
        EffectLong,
        SingleVoiceOverride,
        VoiceOver,
        不打断当前的通用音效,
        SceneRes,
        AppRes,
        KeyUI,
        SE
    }

    /// <summary>
    /// Fades are not heard: nothing is output.
    /// </summary>
    public class AudioFadeOptions
    {
        public AudioFadeOptions(float fadeIn, float fadeOut, float volume)
        {
        }
    }

    public class AudioPlayOptions
    {
        public AudioPlayMode PlayMode { get; set; }

        public bool Loop { get; set; }

        public AudioFadeOptions FadeOptions { get; set; }
    }

    /// <summary>
    /// One playing clip. A clip that was never imported is a blank placeholder lasting 1 s.
    /// </summary>
    public class AudioData
    {
        internal readonly string kind;
        internal float endTime;

        internal AudioData(string kind, string key, bool loop)
        {
            this.kind = kind;
            Key = key;
            IsLoop = loop;
            endTime = Time.time + Length;
        }

        public string Key { get; }

        public float Length => 1f;

        public bool IsLoop { get; set; }

        public bool IsPlaying { get; internal set; } = true;

        public bool Mute { get; set; }

        public UnityEvent Complete { get; } = new UnityEvent();

        public void Stop() => IsPlaying = false;
    }

    public class AudioManager : MonoSingleton<AudioManager>
    {
        private readonly List<AudioData> _playing = new List<AudioData>();

        public AudioData PlaySound(string key, AudioPlayMode mode = AudioPlayMode.Once, bool loop = false) => Play("sound", key, mode, loop);

        public AudioData PlaySound(string key, AudioPlayOptions options) => Play("sound", key, options.PlayMode, options.Loop);

        public AudioData PlayVoice(string key, AudioPlayMode mode = AudioPlayMode.Once, bool loop = false) => Play("voice", key, mode, loop);

        /// <summary>
        /// Background music loops and replaces the music playing before it.
        /// </summary>
        public AudioData PlayBgm(string key, AudioPlayMode mode = AudioPlayMode.Once, bool loop = true)
        {
            foreach (AudioData a in _playing.ToArray())
            {
                if (a.kind == "bgm" && a.Key != key)
                {
                    a.Stop();
                }
            }

            return Play("bgm", key, mode, true);
        }

        public Task<AudioData> PlaySoundAsync(string key, AudioPlayMode mode = AudioPlayMode.Once, bool loop = false) => Task.FromResult(PlaySound(key, mode, loop));

        public Task<AudioData> PlayVoiceAsync(string key, AudioPlayMode mode = AudioPlayMode.Once, bool loop = false) => Task.FromResult(PlayVoice(key, mode, loop));

        public Task<AudioData> PlayBgmAsync(string key, AudioPlayMode mode = AudioPlayMode.Once, bool loop = true) => Task.FromResult(PlayBgm(key, mode, loop));

        public AudioData GetAudio(string key) => _playing.Find(a => a.Key == key && a.IsPlaying);

        public bool IsPlaying(string key) => GetAudio(key) != null;

        public bool DestroyAudio(string key)
        {
            AudioData playing = GetAudio(key);
            playing?.Stop();
            return playing != null;
        }

        private AudioData Play(string kind, string key, AudioPlayMode mode, bool loop)
        {
            AudioData existing = GetAudio(key);
            bool keep = mode == AudioPlayMode.OnceIfExist || mode == AudioPlayMode.OnlyPlayOne || mode == AudioPlayMode.OnlyOne || mode == AudioPlayMode.Single || kind == "bgm";
            if (existing != null && keep)
            {
                return existing;
            }

            existing?.Stop();
            Debug.Log("[audio] " + kind + " " + key);
            AudioData data = new AudioData(kind, key, loop || mode == AudioPlayMode.Repeat || mode == AudioPlayMode.反复循环);
            _playing.Add(data);
            return data;
        }

        /// <summary>
        /// A clip that reaches its end in engine time completes, unless it loops.
        /// </summary>
        private void Update()
        {
            foreach (AudioData a in _playing.ToArray())
            {
                if (!a.IsPlaying)
                {
                    _playing.Remove(a);
                }
                else if (!a.IsLoop && Time.time >= a.endTime - 1e-4f)
                {
                    a.IsPlaying = false;
                    _playing.Remove(a);
                    a.Complete.Invoke();
                }
            }
        }
    }
}
