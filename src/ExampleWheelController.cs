/*
 * Spins a Rigidbody about its local X axis with the up and down arrow keys and gives a material a
 * motion value taken from its spin speed.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once and reused in every SetFloat call.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Unity's default cap on angular velocity is 7 rad/s; this raises it.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        // Put a little bit of acceleration in there
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f, 0f, 0f) * acceleration, ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f, 0f, 0f) * acceleration, ForceMode.Acceleration);

        // Pass the velocity to the shader so it can deform appropriately
        var motionAmount = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            // Spin past 25 rad/s saturates at ±0.25. Renderer.material gives this renderer its own
            // copy of the material.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount,
                Mathf.Clamp(motionAmount, -0.25f, 0.25f));
        }
    }
}
