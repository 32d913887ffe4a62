using System.Collections.Generic;
using UnityEngine;

namespace ZalleRia
{
    [CreateAssetMenuAttribute(menuName = "ZalleRia/CORE/FX/SOParticlelSystem")]

    public class SO_ParticleSystem : ScriptableObject
    {
       

        public bool Valadate =false;
        public bool Activated = false;

        //these arrays are indexed for all properties of the particle system,
        //the emitter will play all
        public GameObject[] MyParticleSystemOBJs;//prefab/instance
        public ParticleSystem[] MyParticleSystems;//component
        public SO_ParticleBlast[] MyParticleBursts;
        public ParticleShape[] MyParticleShapes;
        public SO_ParticleShapeValues[] MyParticalShapeValues;
        [HideInInspector] public float[] Duration;// duration of particle system 
        [HideInInspector] public float[] EmitRate;//how often the emitter has to emit
        [HideInInspector] public int BurstCount = 0; // how many blasts the SO has
        [HideInInspector] public bool[] Looping;
        [HideInInspector] public bool[] isPlaying;
        [HideInInspector] public int[] ParticleServiceIndexs;//the constant index of the ParticleEmitObject in the ParticleService

    public List<ParticleSystem.EmitParams> MyEmitParams;
    /// <summary>
    /// Caches per-system duration, rate and looping from the ParticleSystem components so the
    /// emitter can read them at runtime. The arrays are sized to MyParticleSystems and must stay
    /// aligned with MyParticleShapes and MyParticalShapeValues by index.
    /// </summary>
    public void OnValidate()
        {
        Valadate = false;
  
        Duration = new float[MyParticleSystems.Length];
        EmitRate = new float[MyParticleSystems.Length];
        Looping = new bool[MyParticleSystems.Length];
        ParticleServiceIndexs = new int[MyParticleSystems.Length];

        if (MyParticleSystems != null)
            {
            
            List<SO_ParticleBlast> Blasts = new List<SO_ParticleBlast>();

                for (int i = 0; i < MyParticleSystems.Length; i++)
                {
                    Duration[i] = MyParticleSystems[i].main.duration;
                    EmitRate[i] = MyParticleSystems[i].emission.rateOverTimeMultiplier;
                    BurstCount = MyParticleBursts.Length;
                    Looping[i] = MyParticleSystems[i].main.loop;
                }
        }
        }
        /// <summary>
        /// Clears Activated so the next emit reresolves the ParticleService indices; the value
        /// would otherwise persist in the asset.
        /// </summary>
        public void SetUp()
        {
        Activated = false;
        }
        
    }


    /// <summary>
    /// SO_PSIndex selects which system in the owning SO_ParticleSystem fires. EmitCount particles
    /// are emitted once time has passed.
    /// </summary>
    [System.Serializable]
    public struct SO_ParticleBlast
    {//pretty simple - assume these are in seconds
        public int SO_PSIndex;
        public float time;
        public int EmitCount;
  
        public SO_ParticleBlast(int index)
        {
            time = 0;
            EmitCount = 0;
            SO_PSIndex = index;
        }
    }
}
