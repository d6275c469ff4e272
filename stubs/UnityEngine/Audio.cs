// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip.
// No sound device exists: a source "plays" for its clip's length in game time (Time.time), without output.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float start = float.NaN, oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        // A scheduled (delayed) play counts as playing, as in the engine.
        public bool isPlaying
        {
            get
            {
                float now = Time.time;
                if (now < oneShotEnd) return true;
                if (float.IsNaN(start) || clip == null) return false;
                if (loop || now < start) return true;
                return (now - start) * Math.Abs(pitch) < clip.length;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying || float.IsNaN(start) || clip == null || clip.length <= 0f) return 0f;
                float t = Math.Max(0f, Time.time - start) * Math.Abs(pitch);
                return loop ? t % clip.length : Math.Min(t, clip.length);
            }
        }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay) { if (clip != null) start = Time.time + Math.Max(0f, delay); }
        public void PlayOneShot(AudioClip shot, float volumeScale = 1f)
        {
            if (shot != null) oneShotEnd = Math.Max(oneShotEnd, Time.time + shot.length / Math.Max(Math.Abs(pitch), 1E-6f));
        }
        public void Stop() { start = float.NaN; oneShotEnd = float.NegativeInfinity; }
    }
}
