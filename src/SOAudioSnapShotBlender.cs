/*
 * Blends between two mixer snapshots with one 0..1 value: the value, optionally remapped through
 * BlendCurve, becomes weights 1-v and v for the mixer's snapshot transition. Initialize applies
 * the stored BlendValue only when PlayOnAwake is set.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
[CreateAssetMenu]
public class SOAudioSnapShotBlender : ScriptableObject
{
    public bool UseCurve;
    public bool PlayOnAwake;
    public AnimationCurve BlendCurve;
    public AudioMixer myAudiomixer;
    [SerializeField]
    AudioMixerSnapshot[] snapshots;
    public float[] weights = { 1, 0 };
    float[] startingWights = { 1, 0 };
    public FloatReference BlendValue;
    private void OnEnable()
    {

        if (snapshots.Length == weights.Length && myAudiomixer == null)
        {
           
        }
    }
    public void Initialize()
    {
        if (PlayOnAwake)
        {
            Blend(BlendValue, .1f);
        }
    }
    public void  Blend(FloatReference newValue, float TimeToBlend =.1f)
    {
        if (newValue.Value > 1 || newValue.Value < 0)
        {
            // The clamp is done by the assignment inside the log message, so removing the log line
            // would also remove the clamping.
            Debug.Log("INVAILED BLEND VALUE = " + newValue + " CLAMPING TO = " + (newValue.Value = Mathf.Clamp01(newValue.Value)));            
        }
        if (UseCurve)
        {
            BlendValue.Value = BlendCurve.Evaluate(newValue.Value);
        }
        else
        {
            BlendValue.Value = newValue.Value;
        }
        SetWights();
        myAudiomixer.TransitionToSnapshots(snapshots, weights, TimeToBlend);
    }
    float[] SetWights()
    {
        // Example: BlendValue 0.25 gives weight 0.75 to the first snapshot and 0.25 to the second;
        // only the first two entries are written.
        weights[0] = 1- BlendValue.Value;
        weights[1] = BlendValue.Value;
        return weights;
    }
}
