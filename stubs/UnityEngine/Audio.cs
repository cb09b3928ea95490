// Stand-in for UnityEngine.AudioSource and the audio mixer types: nothing sounds; a source plays its clip for the
// clip's length in unscaled time (looping if set), starts by itself when enabled if playOnAwake, and stops when disabled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> _all = new List<AudioSource>();

        static AudioSource()
        {
            EngineHost.AfterUpdate += Tick;
            EngineHost.ComponentRefreshed += c => (c as AudioSource)?.Sync();
            EngineHost.OnReset += () => _all.Clear();
        }

        [NonSerialized] bool _running, _playing;
        [NonSerialized] float _position;

        /// <summary>Stand-in only: every clip this source started playing, in order.</summary>
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public AudioSource() { _all.Add(this); }

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public bool ignoreListenerPause { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool isPlaying => _playing && clip != null;

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _position = 0f;
            _playing = clip != null;
            if (clip != null) playedClips.Add(clip);
        }

        public void Stop()
        {
            _playing = false;
            _position = 0f;
        }

        void Sync()
        {
            var running = isActiveAndEnabled;
            if (running == _running) return;
            _running = running;
            if (running && playOnAwake && clip != null) Play();
            else if (!running) Stop();
        }

        static void Tick(float dt)
        {
            _all.RemoveAll(s => s.destroyed);
            foreach (var s in _all.ToList())
            {
                if (!s.isPlaying) continue;
                s._position += Time.unscaledDeltaTime * Mathf.Abs(s.pitch);
                if (s._position < s.clip.length) continue;
                if (s.loop && s.clip.length > 0f) s._position %= s.clip.length;
                else s.Stop();
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixer() { }
        /// <summary>Stand-in only: a mixer asset of the given name.</summary>
        public AudioMixer(string name) { this.name = name; }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup() { }
        /// <summary>Stand-in only: a group of the given name in the given mixer.</summary>
        public AudioMixerGroup(string name, AudioMixer mixer = null) { this.name = name; audioMixer = mixer; }

        public AudioMixer audioMixer { get; }
    }
}
