/*
 * Drives an AudioSource's volume from the base lerper's step through its activation curve, finding
 * a child AudioSource at start if none is assigned.
 */
using ZalleRia;
using UnityEngine;

public class AudioSourceVolumeLerper : CORE_LerpHelperBase
{
    public AudioSource myAudioSource;
 
    public override void Start()
    {
        if (myAudioSource == null)
        {
            myAudioSource = GetComponentInChildren<AudioSource>();
        }
        if (myAudioSource == null)
        {
            Debug.Log(transform.name + " No Audio Source Found !!!!");
        }
        base.Start();

    }
    public override void Logic()
    {
        base.Logic();

        // step was set by base.Logic just above, so the curve reads this frame's value.
        myAudioSource.volume = ActivationCurve.Evaluate(step);
       
    }

}
