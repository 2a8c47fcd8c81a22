// Stand-in for UnityEngine (legacy Animation: clips, states with speed, time and wrap mode advancing in the frame loop; no pose is sampled).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        // Set by the host for a clip whose length a job needs; a clip is one second long otherwise.
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal float timeValue;
        internal bool enabledValue;
        internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip != null ? clip.length : 1f; } }
        public float speed { get; set; } = 1f;
        public float normalizedTime { get { return timeValue / Math.Max(1e-6f, length); } set { timeValue = value * length; } }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable, IFrameTicked
    {
        [Serializable]
        class Entry
        {
            public string name;
            public AnimationClip clip;
        }

        [SerializeField] AnimationClip m_Clip;
        [SerializeField] List<Entry> m_Clips = new List<Entry>();
        [SerializeField] WrapMode m_WrapMode = WrapMode.Default;
        class Runtime { public bool awoken; public readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>(); }
        Runtime R { get { return RuntimeState<Animation, Runtime>.Of(this); } }

        public Animation() { FrameTicker.Add(this); }

        public bool playAutomatically { get; set; } = true;
        public bool isPlaying { get { return R.states.Values.Any(s => s.enabledValue); } }

        // A clip is found by its name. A name no clip was added under gets a one-second clip of that name, as the
        // scene's author would have added it to the component.
        public AnimationState this[string name] { get { return GetState(name) ?? AddClipState(new AnimationClip { name = name }, name); } }

        AnimationState GetState(string name)
        {
            if (name == null) return null;
            Runtime r = R;
            if (r.states.TryGetValue(name, out AnimationState s)) return s;
            Entry e = m_Clips.FirstOrDefault(x => x.name == name);
            if (e == null) return null;
            s = new AnimationState(name, e.clip) { wrapMode = e.clip != null ? e.clip.wrapMode : WrapMode.Default };
            r.states[name] = s;
            return s;
        }
        AnimationState AddClipState(AnimationClip clip, string name)
        {
            AddClip(clip, name);
            return GetState(name);
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            RemoveClip(newName);
            m_Clips.Add(new Entry { name = newName, clip = clip });
        }
        public void RemoveClip(string clipName) { m_Clips.RemoveAll(e => e.name == clipName); R.states.Remove(clipName); }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return m_Clip != null && Play(m_Clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        // Plays a state at once: the others (on its layer, or all) stop; a state already playing goes on where it is.
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in R.states.Values)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) Stop(o);
            if (!s.enabledValue) { s.enabledValue = true; s.timeValue = s.speed < 0f ? s.length : 0f; }
            s.weight = 1f;
            return true;
        }

        static void Stop(AnimationState s) { s.enabledValue = false; s.timeValue = 0f; s.weight = 0f; }
        public void Stop() { foreach (AnimationState s in R.states.Values) Stop(s); }
        public void Sample() { }
        public bool IsPlaying(string name) { AnimationState s = GetState(name); return s != null && s.enabledValue; }

        public IEnumerator GetEnumerator()
        {
            foreach (Entry e in m_Clips.ToArray()) GetState(e.name);
            return R.states.Values.ToList().GetEnumerator();
        }

        // A playing state's time runs at its speed; Once/Default states stop and rewind at their end, ClampForever
        // holds the last frame, Loop and PingPong go on.
        void IFrameTicked.Tick(float dt)
        {
            Runtime r = R;
            if (!r.awoken) { r.awoken = true; if (playAutomatically && m_Clip != null) Play(); }
            foreach (AnimationState s in r.states.Values.ToArray())
            {
                if (!s.enabledValue) continue;
                s.timeValue += dt * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : m_WrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
                if (s.timeValue >= s.length || s.timeValue < 0f) Stop(s);
            }
        }
    }
}
