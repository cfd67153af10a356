// Stand-in for the Unity engine: audio clips, listener and sources, as data holders (no sound is played).
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    // Play() with a clip set makes isPlaying true until Stop(); a clip that does not loop ends after a second of game time.
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float endsAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public bool bypassEffects { get; set; }
        public bool isPlaying { get { return playing && (loop || Time.time < endsAt); } }

        public void Play() { playing = !ReferenceEquals(clip, null); endsAt = Time.time + 1f; }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { playing = false; }
    }
}
