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

            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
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
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get { return ps.m_RateOverTime; } set { ps.m_RateOverTime = value; } }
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

        public EmissionModule emission { get { return new EmissionModule(this); } }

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
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                State s = p.S;
                s.emitting = false; s.paused = false; s.stopTime = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || s.particles == 0) { s.playing = false; s.particles = 0; s.time = 0f; }
            }
        }

        // Particles are counted, not simulated: emission adds them, each lives the start lifetime, and the system
        // stops when it does not loop and both its duration and its last particle are over.
        void IFrameTicked.Tick(float dt)
        {
            State s = S;
            // Play on awake happens at the first tick here, not when the object wakes as in Unity.
            if (!s.awoken) { s.awoken = true; if (m_PlayOnAwake) Play(false); }
            if (!s.playing || s.paused) return;
            dt *= m_SimulationSpeed;
            s.time += dt;
            // Only the constant maximum of the start lifetime counts, floored at 0.01 s; Unity
            // samples the whole curve for each particle.
            float life = Math.Max(0.01f, m_StartLifetime.constantMax);
            if (s.emitting && m_EmissionEnabled)
            {
                float rate = Math.Max(0f, m_RateOverTime.Evaluate(s.time / m_Duration));
                // The count is the rate times the time since playing, capped at one lifetime (10 a
                // second for 5 s gives 50), and never falls while emitting.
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
