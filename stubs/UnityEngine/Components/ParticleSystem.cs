// Stand-in for UnityEngine (ParticleSystem: play state, time and module settings as values; no particles are simulated).
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }

    public sealed class ParticleSystem : Component, IFrameTicked
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] ParticleSystemCurveMode m_Mode;
            [SerializeField] float m_CurveMultiplier, m_ConstantMin, m_ConstantMax;
            [SerializeField] AnimationCurve m_CurveMin, m_CurveMax;

            public MinMaxCurve(float constant) : this() { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMax = constant; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { m_Mode = ParticleSystemCurveMode.Curve; m_CurveMultiplier = multiplier; m_CurveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { m_Mode = ParticleSystemCurveMode.TwoCurves; m_CurveMultiplier = multiplier; m_CurveMin = min; m_CurveMax = max; }
            public MinMaxCurve(float min, float max) : this() { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }
            public AnimationCurve curveMin { get { return m_CurveMin; } set { m_CurveMin = value; } }
            public AnimationCurve curveMax { get { return m_CurveMax; } set { m_CurveMax = value; } }
            public float Evaluate(float time) { return Evaluate(time, 1f); }
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant: return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants: return m_ConstantMin + (m_ConstantMax - m_ConstantMin) * lerpFactor;
                    case ParticleSystemCurveMode.Curve: return m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_CurveMultiplier : 0f;
                    default:
                        float a = m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f, b = m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f;
                        return (a + (b - a) * lerpFactor) * m_CurveMultiplier;
                }
            }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] ParticleSystemGradientMode m_Mode;
            [SerializeField] Color m_ColorMin, m_ColorMax;
            public MinMaxGradient(Color color) : this() { m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = m_ColorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }
            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        // Unity's modules are views on the system: a copy of the struct still sets the system's values.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = Math.Max(0.05f, value); } }
            public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }
            public bool prewarm { get { return ps.m_Prewarm; } set { ps.m_Prewarm = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            public MinMaxCurve startDelay { get { return ps.m_StartDelay; } set { ps.m_StartDelay = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
            public MinMaxCurve startRotation { get { return ps.m_StartRotation; } set { ps.m_StartRotation = value; } }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value; } }
            public MinMaxCurve gravityModifier { get { return ps.m_GravityModifier; } set { ps.m_GravityModifier = value; } }
            public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.m_SimulationSpace; } set { ps.m_SimulationSpace = value; } }
            public ParticleSystemScalingMode scalingMode { get { return ps.m_ScalingMode; } set { ps.m_ScalingMode = value; } }
            public int maxParticles { get { return ps.m_MaxParticles; } set { ps.m_MaxParticles = Math.Max(0, value); } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.m_RateOverTime; } set { ps.m_RateOverTime = value; } }
            public float rateOverTimeMultiplier { get { var c = ps.m_RateOverTime; return c.mode == ParticleSystemCurveMode.Constant ? c.constant : c.curveMultiplier; } set { var c = ps.m_RateOverTime; c.curveMultiplier = value; if (c.mode == ParticleSystemCurveMode.Constant) c.constant = value; ps.m_RateOverTime = c; } }
            public MinMaxCurve rateOverDistance { get { return ps.m_RateOverDistance; } set { ps.m_RateOverDistance = value; } }
            public MinMaxCurve rate { get { return rateOverTime; } set { rateOverTime = value; } }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true, m_Prewarm, m_PlayOnAwake = true, m_EmissionEnabled = true;
        [SerializeField] MinMaxCurve m_StartDelay = 0f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_StartRotation = 0f, m_GravityModifier = 0f;
        [SerializeField] MinMaxCurve m_RateOverTime = 10f, m_RateOverDistance = 0f;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] float m_SimulationSpeed = 1f;
        [SerializeField] ParticleSystemSimulationSpace m_SimulationSpace;
        [SerializeField] ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
        [SerializeField] int m_MaxParticles = 1000;

        class State { public bool awoken, playing, paused, emitting; public float time, stopTime; public int particles; }
        State S { get { return RuntimeState<ParticleSystem, State>.Of(this); } }

        public ParticleSystem() { FrameTicker.Add(this); }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get { return S.playing && !S.paused; } }
        public bool isPaused { get { return S.paused; } }
        public bool isStopped { get { return !S.playing && !S.paused; } }
        public bool isEmitting { get { return S.emitting && !S.paused; } }
        public int particleCount { get { return S.particles; } }
        public float time { get { return S.time; } set { S.time = Math.Max(0f, value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float duration { get { return m_Duration; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime = value; } }

        ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                State s = p.S;
                s.awoken = true;
                if (!s.playing) s.time = 0f;
                s.playing = true; s.paused = false; s.emitting = true;
            }
        }
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                State s = p.S;
                s.emitting = false; s.paused = false; s.stopTime = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || s.particles == 0) { s.playing = false; s.particles = 0; s.time = 0f; }
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) if (p.S.playing) p.S.paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Targets(withChildren)) p.S.particles = 0; }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                State s = p.S;
                if (restart) s.time = 0f;
                s.playing = true; s.paused = true; s.emitting = true;
                s.time += t;
            }
        }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren)) if (p.S.playing || p.S.particles > 0) return true;
            return false;
        }
        public void Emit(int count)
        {
            State s = S;
            s.particles = Math.Min(m_MaxParticles, s.particles + Math.Max(0, count));
            if (s.particles > 0 && !s.playing) { s.playing = true; s.emitting = false; s.stopTime = 0f; }
        }

        // Particles are counted, not simulated: emission adds them, each lives the start lifetime, and the system
        // stops when it does not loop and both its duration and its last particle are over.
        void IFrameTicked.Tick(float dt)
        {
            State s = S;
            if (!s.awoken) { s.awoken = true; if (m_PlayOnAwake) Play(false); }
            if (!s.playing || s.paused) return;
            dt *= m_SimulationSpeed;
            s.time += dt;
            float life = Math.Max(0.01f, m_StartLifetime.constantMax);
            if (s.emitting && m_EmissionEnabled)
            {
                float rate = Math.Max(0f, m_RateOverTime.Evaluate(s.time / m_Duration));
                s.particles = Math.Min(m_MaxParticles, Math.Max(s.particles, (int)Math.Round(rate * Math.Min(s.time, life))));
            }
            if (s.time >= m_Duration && s.emitting)
            {
                if (m_Loop) s.time %= m_Duration;
                else { s.emitting = false; s.stopTime = 0f; }
            }
            if (!s.emitting)
            {
                s.stopTime += dt;
                if (s.stopTime >= life) { s.particles = 0; s.playing = false; s.time = 0f; }
            }
        }
    }
}
