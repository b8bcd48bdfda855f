// Stand-in for AudioSource, AudioClip and UnityEngine.Audio's mixer: hold what is set, sound nothing.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }
        // Last clip sounded by Play, PlayDelayed or PlayOneShot, for tests and the player to read.
        public AudioClip lastPlayed;

        public void Play() { isPlaying = true; lastPlayed = clip; }
        /// <summary>
        /// In this stub the delay is ignored and playback counts as started at once, where Unity
        /// waits that many seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip oneShot) => lastPlayed = oneShot;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public AudioMixer()
        {
            foreach (string n in new[] { "Master", "BGM", "SFX", "Glitch" })
                groups.Add(new AudioMixerGroup { name = n });
        }

        /// <summary>
        /// In this stub any name succeeds, where Unity returns false for a parameter the mixer does
        /// not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            groups.FindAll(g => g.name.Contains(subPath)).ToArray();
    }
}
