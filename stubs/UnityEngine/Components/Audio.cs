// Stand-in for UnityEngine (audio: AudioSource and AudioListener keep clip, volume and play state; no sound is made).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour, IFrameTicked
    {
        float m_Volume = 1f;
        class State { public bool awoken, playing, paused; public float time, delay; }
        State S { get { return RuntimeState<AudioSource, State>.Of(this); } }

        public AudioSource() { FrameTicker.Add(this); }

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }

        public void Play() { Start(0f); }
        void Start(float delay)
        {
            State s = S;
            s.awoken = true;
            if (clip == null) { s.playing = false; return; }
            s.playing = true; s.paused = false; s.time = 0f; s.delay = delay;
        }

        /// <summary>
        /// Play on awake starts the clip at the first frame tick here, rather than when the object
        /// awakes as in Unity.
        /// </summary>
        void IFrameTicked.Tick(float dt)
        {
            State s = S;
            if (!s.awoken) { s.awoken = true; if (playOnAwake && clip != null) Play(); }
            if (!s.playing || s.paused || (AudioListener.pause && !ignoreListenerPause)) return;
            if (s.delay > 0f) { s.delay -= dt; return; }
            s.time += dt * Math.Abs(pitch);
            float length = clip != null ? clip.length : 0f;
            if (s.time < length) return;
            if (loop && length > 0f) s.time %= length;
            else { s.playing = false; s.time = 0f; }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static bool pause { get; set; }
    }
}
