/*
 * Drives a Light's intensity from a curve each time the object is enabled, stretching the curve
 * over GraphTimeMultiplier seconds and scaling it by GraphIntensityMultiplier, then stops until
 * the next enable.
 */
using UnityEngine;

public class ExplosionsLightCurves : MonoBehaviour
{
    public AnimationCurve LightCurve = AnimationCurve.EaseInOut(0, 0, 1f, 1f);
    public float GraphTimeMultiplier = 1f;
    public float GraphIntensityMultiplier = 1f;

    private bool canUpdate;
    private float startTime;
    private Light lightSource;

    void Awake()
    {
        lightSource = GetComponent<Light>();
        lightSource.intensity = LightCurve.Evaluate(0);
    }
    void OnEnable()
    {
        startTime = Time.time;
        canUpdate = true;
    }

    void Update()
    {
        float elapsed = Time.time - startTime;
        if (canUpdate)
        {
            // Curve time is normalized: with GraphTimeMultiplier 2 and 1 s elapsed, the curve is
            // sampled at 0.5.
            float intensity = LightCurve.Evaluate(elapsed / GraphTimeMultiplier) * GraphIntensityMultiplier;
            lightSource.intensity = intensity;
        }
        // The stop check comes after the evaluation, so the last update samples at or past curve
        // time 1.
        if (elapsed >= GraphTimeMultiplier)
            this.canUpdate = false;
    }

}
