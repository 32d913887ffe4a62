/*
 * Plays a particle system asset over time. Awake prepares the asset and picks its burst list.
 * Start or PlayParticleSystem then launches the EmitParticals coroutine, which places each
 * emission through the system's shape and hands it to ParticleService.EmitParticle. Callers stop
 * the loop by clearing isPlaying, which the coroutine checks once per frame. Emission timing uses
 * scaled frame time, but the effect's total length is checked in real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalleRia
{
public class CORE_ParticleEmiter : MonoBehaviour
{
    public bool PlayOnAwake = false;

    // first thing set constants please, as this would otherwise be done in the inspector
    public SO_ParticleSystem MyPSO;
    public SO_ParticleBlast[] MyBlast;
    public bool isPlaying = false;
    public void Awake()
    {
        // SetUp clears the asset's Activated flag, so the first emission makes ParticleService
        // look up or instantiate the systems again and store their indices.
        MyPSO.SetUp();
        // When the asset has bursts they replace whatever was assigned to MyBlast; otherwise the
        // serialized MyBlast is used.
        if (MyPSO.BurstCount > 0)
            MyBlast = MyPSO.MyParticleBursts;
    }

    void Start()
    {
        if (PlayOnAwake)
        {
            isPlaying = true;
            PlayParticleSystem();
        }
    }

	void OnDisable()
	{
		isPlaying = false;
	}
    public void StopParticleSystem() { isPlaying = false; }
    public void PlayParticleSystem()
    {
        isPlaying = true;
        // Stopping earlier coroutines keeps one emission loop per component, so a second call
        // restarts timers and bursts from zero.
        StopAllCoroutines();
        StartCoroutine(EmitParticals());
    }

    /// <summary>
    /// The coroutine,
    /// Will emit all particle systems at their respective EmitRate
    /// and fire the scheduled blasts once their time has passed.
    /// </summary>
    /// <returns></returns>
    IEnumerator EmitParticals()
    {
        float StartTime = Time.realtimeSinceStartup;
        float[] Timers = new float[MyPSO.MyParticleSystems.Length];
        float TotalTimePassed = 0;
        int BlastIndex = 0;
        Vector3 rDIR = Vector3.forward;

        for (int i = 0; i < MyPSO.MyParticleSystems.Length; i++)
        {
            Vector3 EmitPoint;
            // Reset before each call because shapes overwrite the direction through ref; the
            // result is local and transform.rotation turns it into world space.
            rDIR = Vector3.forward;
            if (MyPSO.MyParticleShapes[i] != null)
            {
                 EmitPoint = MyPSO.MyParticleShapes[i].SpawnInShape(transform.position, ref rDIR, MyPSO.MyParticalShapeValues[i]);
            }
            else
                EmitPoint = transform.position;

            ParticleService.EmitParticle(EmitPoint, (transform.rotation * rDIR), MyPSO, i, -1, 1);
        }

        while (isPlaying)
        {
            rDIR = Vector3.forward;

            TotalTimePassed += Time.deltaTime;

            for (int i = 0; i < MyPSO.MyParticleSystems.Length; i++)//go throuhg each paticle system
            {
                Timers[i] += Time.smoothDeltaTime;
                // A zero rate never emits after the first particle, and a system gets at most one
                // particle per frame. With a rate of 20 the interval is 0.05 s, so at 30 fps the
                // timer reaches 0.066 on the second frame, emits and resets, giving 15 particles a
                // second.
                if (MyPSO.EmitRate[i] != 0 && Timers[i] >= 1.0f / MyPSO.EmitRate[i])// if the next step is to emit a particle.
                {
                    if (TotalTimePassed < MyPSO.MyParticleSystems[i].main.duration || MyPSO.Looping[i])
                    {
                        Vector3 EmitPoint;
                        rDIR = Vector3.forward;

                        if (MyPSO.MyParticleShapes[i] != null)
                        {
                             EmitPoint = MyPSO.MyParticleShapes[i].SpawnInShape(transform.position, ref rDIR, MyPSO.MyParticalShapeValues[i]);
                        }
                        else
                            EmitPoint = transform.position;


                        ParticleService.EmitParticle(EmitPoint , (transform.rotation * rDIR), MyPSO, i, -1, 1);
                        Timers[i] = 0; //emit this frame , reset timer
                    }
                }
            }

            if (!(MyBlast == null || MyBlast.Length == 0 || BlastIndex >= MyBlast.Length) )
            {//if we have some special emit events, alway between frames

                // Bursts fire in list order, and the loop stops at the first one still in the
                // future, so the list must be sorted by time; a due burst emits EmitCount
                // particles at once.
                while (BlastIndex < MyBlast.Length && MyBlast[BlastIndex].time < TotalTimePassed)
                {
                    Vector3 EmitPoint;
                    rDIR = Vector3.forward;
                    if (MyPSO.MyParticleShapes[MyBlast[BlastIndex].SO_PSIndex] != null)
                    {
                         EmitPoint = MyPSO.MyParticleShapes[MyBlast[BlastIndex].SO_PSIndex].SpawnInShape(transform.position,ref rDIR, MyPSO.MyParticalShapeValues[MyBlast[BlastIndex].SO_PSIndex]);
                    }
                    else
                        EmitPoint = transform.position;

                    ParticleService.EmitParticle(EmitPoint, (transform.rotation * rDIR), MyPSO, MyBlast[BlastIndex].SO_PSIndex, -1, MyBlast[BlastIndex].EmitCount);
                    BlastIndex++;
                }
            }

            // Only element 0 of Duration and Looping decides when the whole effect ends or
            // restarts.
            if (Time.realtimeSinceStartup - StartTime > MyPSO.Duration[0])
            {
                if (!MyPSO.Looping[0])
                {
        
                    isPlaying = false;
                    //quit
                }
                else
                {
                    // A loop restart rewinds the bursts and the elapsed time but not the
                    // per-system timers.
                    StartTime = Time.realtimeSinceStartup;
                    BlastIndex = 0;
                    TotalTimePassed = 0;
                }
            }
            yield return null;
        }
    }
}
}
