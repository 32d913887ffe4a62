// Engine stand-in: particle systems (play state, emitted particle count with their lifetimes, and modules holding the values set).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public struct MinMaxCurve
    {
        public ParticleSystemCurveMode mode;
        public float constantMin;
        public float constantMax;
        public float curveMultiplier;
        public AnimationCurve curveMin;
        public AnimationCurve curveMax;

        public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; curveMultiplier = 1f; }
        public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }
        public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; curveMax = curve; }
        public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() { mode = ParticleSystemCurveMode.TwoCurves; curveMultiplier = multiplier; curveMin = min; curveMax = max; }

        public float constant { get { return constantMax; } set { constantMax = value; } }
        public AnimationCurve curve { get { return curveMax; } set { curveMax = value; } }

        // time is the curve's time (0..1 over the system's duration); lerpFactor picks between the min and max.
        public float Evaluate(float time) { return Evaluate(time, 1f); }
        public float Evaluate(float time, float lerpFactor)
        {
            switch (mode)
            {
                case ParticleSystemCurveMode.Constant: return constantMax;
                case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                case ParticleSystemCurveMode.Curve: return curveMax == null ? 0f : curveMax.Evaluate(time) * curveMultiplier;
                default:
                    float lo = curveMin == null ? 0f : curveMin.Evaluate(time), hi = curveMax == null ? 0f : curveMax.Evaluate(time);
                    return Mathf.Lerp(lo, hi, lerpFactor) * curveMultiplier;
            }
        }

        // The largest value the curve can give (used for how long particles live).
        internal float Max
        {
            get
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.Constant: return constantMax;
                    case ParticleSystemCurveMode.TwoConstants: return Math.Max(constantMin, constantMax);
                    default:
                        float m = 0f;
                        for (int i = 0; i <= 20; i++) m = Math.Max(m, Evaluate(i / 20f, 0f)); 
                        for (int i = 0; i <= 20; i++) m = Math.Max(m, Evaluate(i / 20f, 1f));
                        return m;
                }
            }
        }

        // Multiplier as the engine exposes it: the constant for a constant curve, else the curve's scale.
        internal float Multiplier
        {
            get { return mode == ParticleSystemCurveMode.Constant || mode == ParticleSystemCurveMode.TwoConstants ? constantMax : curveMultiplier; }
            set { if (mode == ParticleSystemCurveMode.Constant || mode == ParticleSystemCurveMode.TwoConstants) constantMax = value; else curveMultiplier = value; }
        }

        public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
    }

    public struct MinMaxGradient
    {
        public ParticleSystemGradientMode mode;
        public Color colorMin;
        public Color colorMax;

        public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
        public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }

        public Color color { get { return colorMax; } set { colorMax = value; } }
        public Color Evaluate(float time) { return colorMax; }
        public Color Evaluate(float time, float lerpFactor) { return mode == ParticleSystemGradientMode.TwoColors ? Color.Lerp(colorMin, colorMax, lerpFactor) : colorMax; }

        public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
    }

    public sealed class ParticleSystem : Component
    {
        // Values behind the modules: the module structs are views on these, so a copy of a module
        // still changes its system, as in the engine.
        sealed class MainData
        {
            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxGradient startColor = Color.white;
            public int maxParticles = 1000;
            public MainData Clone() { return (MainData)MemberwiseClone(); }
        }
        sealed class EmissionData
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public EmissionData Clone() { return (EmissionData)MemberwiseClone(); }
        }

        MainData m_Main = new MainData();
        EmissionData m_Emission = new EmissionData();
        List<float> m_DeathTimes = new List<float>();
        bool m_Playing, m_Paused, m_Emitting;
        float m_PlayStart, m_PausedAt;

        public struct MainModule
        {
            readonly ParticleSystem m_PS;
            internal MainModule(ParticleSystem ps) { m_PS = ps; }
            MainData D { get { return m_PS.MainOwned(); } }
            public float duration { get { return D.duration; } set { D.duration = value; } }
            public bool loop { get { return D.loop; } set { D.loop = value; } }
            public bool playOnAwake { get { return D.playOnAwake; } set { D.playOnAwake = value; } }
            public MinMaxCurve startDelay { get { return D.startDelay; } set { D.startDelay = value; } }
            public MinMaxCurve startLifetime { get { return D.startLifetime; } set { D.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return D.startLifetime.Multiplier; } set { D.startLifetime.Multiplier = value; } }
            public MinMaxCurve startSpeed { get { return D.startSpeed; } set { D.startSpeed = value; } }
            public float startSpeedMultiplier { get { return D.startSpeed.Multiplier; } set { D.startSpeed.Multiplier = value; } }
            public MinMaxCurve startSize { get { return D.startSize; } set { D.startSize = value; } }
            public float startSizeMultiplier { get { return D.startSize.Multiplier; } set { D.startSize.Multiplier = value; } }
            public MinMaxGradient startColor { get { return D.startColor; } set { D.startColor = value; } }
            public int maxParticles { get { return D.maxParticles; } set { D.maxParticles = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_PS;
            internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
            EmissionData D { get { return m_PS.EmissionOwned(); } }
            public bool enabled { get { return D.enabled; } set { D.enabled = value; } }
            public MinMaxCurve rateOverTime { get { return D.rateOverTime; } set { D.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return D.rateOverTime.Multiplier; } set { D.rateOverTime.Multiplier = value; } }
        }

        public struct EmitParams
        {
            bool m_HasLifetime;
            float m_Lifetime;

            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public float startLifetime { get { return m_Lifetime; } set { m_Lifetime = value; m_HasLifetime = true; } }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            internal bool hasLifetime { get { return m_HasLifetime; } }
        }

        // A copy made by Instantiate gets its own module values.
        int m_DataOwner;
        void Own()
        {
            if (m_DataOwner == GetInstanceID()) return;
            m_Main = m_Main.Clone(); m_Emission = m_Emission.Clone(); m_DeathTimes = new List<float>(m_DeathTimes);
            m_DataOwner = GetInstanceID();
        }
        MainData MainOwned() { Own(); return m_Main; }
        EmissionData EmissionOwned() { Own(); return m_Emission; }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        float Now { get { return m_Paused ? m_PausedAt : Time.time; } }

        // Seconds from Play to the end of emission, and to the death of the last particle it emits over time.
        float EmissionEnd { get { return m_Main.startDelay.Max + m_Main.duration; } }
        float PlayEnd { get { return EmissionEnd + (m_Emission.enabled && m_Emission.rateOverTime.Max > 0f ? m_Main.startLifetime.Max : 0f); } }

        // Playing until stopped, or (not looping) until the duration is over and the last particle has died.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (m_Main.loop || m_Paused) return true;
                if (Now - m_PlayStart < PlayEnd) return true;
                return particleCount > 0;
            }
        }
        public bool isPaused { get { return m_Playing && m_Paused; } }
        public bool isStopped { get { return !isPlaying && !m_Paused && particleCount == 0; } }
        public bool isEmitting { get { return m_Emitting && m_Playing && !m_Paused && (m_Main.loop || Now - m_PlayStart < EmissionEnd); } }

        public int particleCount
        {
            get
            {
                float now = Now;
                m_DeathTimes.RemoveAll(t => t <= now);
                return m_DeathTimes.Count;
            }
        }

        // Seconds into the current cycle.
        public float time
        {
            get
            {
                if (!m_Playing && !m_Paused) return 0f;
                float t = Now - m_PlayStart;
                return m_Main.loop && m_Main.duration > 0f ? t % m_Main.duration : Math.Min(t, m_Main.duration);
            }
            set { m_PlayStart = Now - value; }
        }

        IEnumerable<ParticleSystem> Targets(bool withChildren)
        {
            if (!withChildren || gameObject == null) return new[] { this };
            return gameObject.GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) ps.PlayOne(); }
        void PlayOne()
        {
            Own();
            if (m_Paused) { m_PlayStart += Time.time - m_PausedAt; m_Paused = false; }
            else if (!isPlaying) m_PlayStart = Time.time;
            m_Playing = true;
            m_Emitting = true;
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
                if (!ps.m_Paused) { ps.m_PausedAt = Time.time; ps.m_Paused = true; ps.m_Playing = true; }
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.Own();
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_DeathTimes.Clear();
                ps.m_Playing = ps.m_Paused = ps.m_Emitting = false;
            }
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) { ps.Own(); ps.m_DeathTimes.Clear(); } }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) if (ps.isPlaying || ps.particleCount > 0) return true;
            return false;
        }

        // Emitted particles live for their start lifetime; the system's play state is not changed.
        // The lifetimes are drawn from a random source of their own, so the game's Random sequence is not disturbed.
        static readonly System.Random s_Random = new System.Random(1);
        public void Emit(int count) { EmitOne(count, m_Main.startLifetime.Evaluate(0f, (float)s_Random.NextDouble())); }
        public void Emit(EmitParams emitParams, int count)
        {
            EmitOne(count, emitParams.hasLifetime ? emitParams.startLifetime : m_Main.startLifetime.Evaluate(0f, (float)s_Random.NextDouble()));
        }
        void EmitOne(int count, float lifetime)
        {
            Own();
            int room = m_Main.maxParticles - particleCount;
            for (int i = 0; i < Math.Min(count, room); i++) m_DeathTimes.Add(Now + lifetime);
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        internal override string DefaultShader { get { return "Particles/Standard Unlit"; } }
    }
}
