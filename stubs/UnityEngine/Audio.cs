// Stand-in for the Unity engine: audio clips, listener and sources, as data holders (no sound is played).
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    // Play() with a clip set makes isPlaying true until Stop(); playback never ends by itself.
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public bool bypassEffects { get; set; }
        public bool isPlaying { get { return playing; } }

        public void Play() { playing = !ReferenceEquals(clip, null); }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { playing = false; }
    }
}
