/*
 * Pulses the emission color of this object's renderer material between black and white over time.
 */
using UnityEngine;

public class EmissionController : MonoBehaviour {

    Material _Material;
    float _Timer;
    public float EmissionChangeSpeed = 3f;

    // Use this for initialization
    void Start () {
        SkinnedMeshRenderer thisMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
        if ( thisMeshRenderer != null ) {
            _Material = thisMeshRenderer.material;
        }
        Renderer mr = gameObject.GetComponent<Renderer>();
        if ( mr != null ) {
            _Material = mr.material;
        }
    }

    // Update is called once per frame
    void Update () {

        if ( _Material != null ) {
            _Timer += Time.deltaTime * EmissionChangeSpeed;
            // The phase grows at EmissionChangeSpeed squared per second (9 rad/s at 3, a cycle of
            // about 0.7 s); the negative half of each cycle is held at black.
            float intensity = Mathf.Sin( _Timer * EmissionChangeSpeed );
            if ( intensity < 0f ) {
                intensity = 0f;
            }
            _Material.SetColor("_EmissionColor", new Color(intensity, intensity, intensity));
        }
    }
}
