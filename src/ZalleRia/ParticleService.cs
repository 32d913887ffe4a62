using System.Collections.Generic;
using UnityEngine;

namespace ZalleRia
{
/// <summary>
/// Holds one shared ParticleSystem instance per prefab and reuses it across all emitters. Emitting
/// before any ParticleService Awake is logged and ignored.
/// </summary>
public class ParticleService : MonoBehaviour
{

    public List<ParticleSystem> MyParticleSystems;
    public static ParticleService instance;
    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }

    public static void EmitParticle(Vector3 POS,Vector3 FWD,SO_ParticleSystem PassedSOPart,int systemIndex,int EmitIndex,int ParticleCount = 1)
    {
        if (instance == null)
        {
            Debug.Log("ERORR YOU NEED A ParticleSystem Object !!");
            return;
        }

        instance.emitParticle(POS, FWD, PassedSOPart, systemIndex, EmitIndex, ParticleCount);
    }
    /// <summary>
    /// On the first use of a SO_ParticleSystem it instantiates or looks up every system and emits
    /// into all of them. After that it emits only into systemIndex through the cached
    /// ParticleServiceIndexs.
    /// </summary>
    public void emitParticle(Vector3 POS, Vector3 FWD, SO_ParticleSystem PassedSystem, int systemIndex, int EmitIndex,int ParticalCount = 1)
    {
        ParticleSystem.EmitParams EP = new ParticleSystem.EmitParams();//get new particle emit object

        if (EmitIndex != -1)//check if we have same emit properts to reuse
            EP = PassedSystem.MyEmitParams[EmitIndex];

        EP.position = POS;
        EP.rotation3D = FWD;
        // Speed is sampled from the system's startSpeed curve at a random point between 0 and 1.
        EP.velocity = FWD * PassedSystem.MyParticleSystems[systemIndex].main.startSpeed.Evaluate(Random.Range(0f, 1f));
        
        if (PassedSystem.Activated)   // if emightter already been used skip finding constants
        {
            MyParticleSystems[PassedSystem.ParticleServiceIndexs[systemIndex]].Emit(EP, ParticalCount);
        }
        else
        {
            for (int i = 0; i < PassedSystem.MyParticleSystemOBJs.Length; i++)
            {
                if (!MyParticleSystems.Contains(PassedSystem.MyParticleSystems[i]))
                {
                    //get the object and add it
                    GameObject particle = Instantiate(PassedSystem.MyParticleSystemOBJs[i], instance.transform);
                    PassedSystem.ParticleServiceIndexs[i] = MyParticleSystems.Count;
                    MyParticleSystems.Add(particle.GetComponent<ParticleSystem>());
                }
                else // otherwise we just need to reuse it
                    PassedSystem.ParticleServiceIndexs[i] = MyParticleSystems.IndexOf(PassedSystem.MyParticleSystems[i]);


                //update the console so the constants are recalc , the next emitter wont need to do this compare.
                PassedSystem.Activated = true;
                MyParticleSystems[PassedSystem.ParticleServiceIndexs[i]].Emit(EP, ParticalCount);
            }
        }
    }
}
}
