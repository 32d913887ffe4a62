/*
 * Records the starting particlesScale into oldScale, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ExplosionsParticleSystemScaler : MonoBehaviour
{
    public float particlesScale = 1;
    private float oldScale;
    void Start()
    {
        oldScale = particlesScale;
    }
    void Update()
    {
    }
}
