// Engine stand-in: particle systems (play state, emitted particle count with their lifetimes, and modules holding the values set).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    // Only constant curves are made here.
    public struct MinMaxCurve
    {
        public float constantMax;

        public MinMaxCurve(float constant) : this() { constantMax = constant; }

        public float Evaluate(float time) { return constantMax; }

        public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
    }

    public sealed class ParticleSystem : Component
    {
        // Values behind the modules: the module structs are views on these, so a copy of a module
        // still changes its system, as in the engine.
        sealed class MainData
        {
            public float duration = 5f;
            public bool loop = true;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxCurve startSpeed = 5f;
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
        bool m_Playing;
        float m_PlayStart;

        public struct MainModule
        {
            readonly ParticleSystem m_PS;
            internal MainModule(ParticleSystem ps) { m_PS = ps; }
            MainData D { get { return m_PS.MainOwned(); } }
            public float duration { get { return D.duration; } set { D.duration = value; } }
            public bool loop { get { return D.loop; } set { D.loop = value; } }
            public MinMaxCurve startSpeed { get { return D.startSpeed; } set { D.startSpeed = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_PS;
            internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
            EmissionData D { get { return m_PS.EmissionOwned(); } }
            public float rateOverTimeMultiplier { get { return D.rateOverTime.constantMax; } set { D.rateOverTime.constantMax = value; } }
        }

        public struct EmitParams
        {
            bool m_HasLifetime;
            float m_Lifetime;

            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public float startLifetime { get { return m_Lifetime; } set { m_Lifetime = value; m_HasLifetime = true; } }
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

        // Seconds from Play to the end of emission, and to the death of the last particle it emits over time.
        float EmissionEnd { get { return m_Main.startDelay.constantMax + m_Main.duration; } }
        float PlayEnd { get { return EmissionEnd + (m_Emission.enabled && m_Emission.rateOverTime.constantMax > 0f ? m_Main.startLifetime.constantMax : 0f); } }

        // Playing until stopped, or (not looping) until the duration is over and the last particle has died.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (m_Main.loop) return true;
                if (Time.time - m_PlayStart < PlayEnd) return true;
                return particleCount > 0;
            }
        }

        /// <summary>
        /// Counts only particles made by Emit. Play adds none here, while in Unity a playing system
        /// with emission on keeps adding particles at its rate over time, and those count too.
        /// </summary>
        public int particleCount
        {
            get
            {
                m_DeathTimes.RemoveAll(t => t <= Time.time);
                return m_DeathTimes.Count;
            }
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
            if (!isPlaying) m_PlayStart = Time.time;
            m_Playing = true;
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.Own();
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_DeathTimes.Clear();
                ps.m_Playing = false;
            }
        }

        // Emitted particles live for their start lifetime; the system's play state is not changed.
        public void Emit(EmitParams emitParams, int count)
        {
            // Only the lifetime is taken from emitParams. Its position, velocity and rotation3D
            // are ignored here, whereas Unity gives the emitted particles those values.
            EmitOne(count, emitParams.hasLifetime ? emitParams.startLifetime : m_Main.startLifetime.constantMax);
        }
        void EmitOne(int count, float lifetime)
        {
            Own();
            int room = m_Main.maxParticles - particleCount;
            for (int i = 0; i < Math.Min(count, room); i++) m_DeathTimes.Add(Time.time + lifetime);
        }
    }
}
