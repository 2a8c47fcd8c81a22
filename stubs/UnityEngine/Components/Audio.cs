// Stand-in for UnityEngine (audio: AudioSource and AudioListener keep clip, volume and play state; no sound is made).
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

    public sealed class AudioSource : Behaviour, IFrameTicked
    {
        float m_Volume = 1f;
        class State { public bool awoken, playing, paused; public float time, delay; }
        State S { get { return RuntimeState<AudioSource, State>.Of(this); } }

        public AudioSource() { FrameTicker.Add(this); }

        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool isPlaying { get { return S.playing && !S.paused; } }
        public float time
        {
            get { return S.time; }
            set { S.time = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }
        }
        public int timeSamples { get { return (int)(time * 44100f); } set { time = value / 44100f; } }

        public void Play() { Start(0f); }
        public void Play(ulong delay) { Start(delay / 44100f); }
        public void PlayDelayed(float delay) { Start(Math.Max(0f, delay)); }
        public void PlayScheduled(double time) { Start(0f); }
        void Start(float delay)
        {
            State s = S;
            s.awoken = true;
            if (clip == null) { s.playing = false; return; }
            s.playing = true; s.paused = false; s.time = 0f; s.delay = delay;
        }
        // A one-shot is fire and forget: it does not change the source's clip or play state.
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        public void Stop() { State s = S; s.playing = false; s.paused = false; s.time = 0f; }
        public void Pause() { if (S.playing) S.paused = true; }
        public void UnPause() { S.paused = false; }
        public void SetScheduledEndTime(double time) { }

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
        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
    }
}
