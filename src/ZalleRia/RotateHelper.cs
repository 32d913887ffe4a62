/*
 * Spins the transform continuously at Rates degrees per second on each enabled axis while Active,
 * composing the per-frame rotations in local space.
 */
using UnityEngine;

namespace ZalleRia
{
    public class RotateHelper : MonoBehaviour
    {
        public bool RotX, RotY, RotZ;
        public bool Active = true;
        public Vector3 Rates = Vector3.zero;

        void Update()
        {
            if (!Active) { return; }
            Quaternion tmp = transform.localRotation;

            if (RotX)
            {
                // Each axis is a separate rotation in X, Y, Z order, multiplied on the right, so
                // it turns about the object's own current axes.
                tmp *= Quaternion.Euler(Rates.x * Time.deltaTime, 0, 0);
            }
            if (RotY)
            {
                tmp *= Quaternion.Euler(0, Rates.y * Time.deltaTime, 0);
            }
            if (RotZ)
            {
                tmp *= Quaternion.Euler(0, 0, Rates.z * Time.deltaTime);
            }
            transform.localRotation = tmp;
        }

        public void Play()
        {
            Active = true;

        }

        public void Stop(bool Reset = false)
        {

            Active = false;
            if (Reset)
            {
                // Reset snaps back to identity, not to the rotation the object had before
                // spinning.
                transform.localRotation = Quaternion.identity;
            }
        }
    
    }
}
