// Stand-in for the Unity engine's audio (AudioClip, AudioSource, AudioMixer), written for this project from
// how its scripts call it; not Unity's code. Nothing is heard: a source plays by the clock of Time.time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of lengthSamples / frequency seconds (the host's placeholder sound).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float playEnd, oneShotEnd;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }

        /// <summary>The clip last started by Play or PlayOneShot (for the host and tests; Unity has no such member).</summary>
        public AudioClip lastPlayed { get; private set; }

        public bool isPlaying =>
            isActiveAndEnabled && (playing && (loop || Time.time < playEnd) || Time.time < oneShotEnd);

        float Duration(AudioClip c) => c.length / (pitch > 0 ? pitch : 1);

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip is null) return;
            playing = true;
            playEnd = Time.time + Duration(clip);
            lastPlayed = clip;
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = 0;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip is null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            oneShotEnd = Math.Max(oneShotEnd, Time.time + Duration(clip));
            lastPlayed = clip;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer(string name = "AudioMixer") => this.name = name;

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
