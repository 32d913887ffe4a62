/*
 * Rotates the transform by EndRot degrees from the rotation captured at Play, weighting X, Y and Z
 * by their own curves; the X curve is the base ActivationCurve. Reverse sets DIR to -1, which
 * negates EndRot in Play. OnDone multiplies by DIR again to restore the sign before the base
 * resets DIR to 1.
 */
using UnityEngine;

namespace ZalleRia
{
    public class RotationLerper : CORE_LerpHelperBase
    {
        Vector3 temp;
        AnimationCurve ActivationCurveX;
        public AnimationCurve ActivationCurveY;
        public AnimationCurve ActivationCurveZ;
        Quaternion StartRot;
        public bool Local = true;
        public Vector3 EndRot = Vector3.zero;
        public override void Start()
        {
            // Copied in both Start and OnEnable, so the X curve exists only after one of them has
            // run; neither calls the base version, so each repeats its own play check.
            ActivationCurveX = ActivationCurve;
            if (PlayOnAwake)
            {
                Play();
            }
        }
        public override void OnEnable()
        {
            ActivationCurveX = ActivationCurve;
            if (PlayOnEnable)
            {
                Play();
            }
        }
        public override void Play(bool Call_Callback = true)
        {
            EndRot *= DIR;
            if (!Local)
            {
                // The start rotation is captured on every Play, so each run rotates relative to
                // wherever the object is at that moment.
                StartRot = transform.rotation;
            }
            else
            {
                StartRot = transform.localRotation;
            }
            base.Play(Call_Callback);
        }
        public override void Reverse()
        {
            // Unlike the base Reverse, this runs forward from 0 with a negated offset, rotating
            // back from the current rotation.
            DIR = -1;
            Timer = 0;
            Play();
        }
        public override void Logic()
        {
            base.Logic();
            Quaternion NewRotation = StartRot;

            // Example: EndRot.y 90 with a curve value of 0.5 adds 45 degrees about the local Y
            // axis.
            NewRotation *= Quaternion.Euler(EndRot.x * ActivationCurveX.Evaluate(step), 0, 0);
            NewRotation *= Quaternion.Euler(0, EndRot.y * ActivationCurveY.Evaluate(step), 0);
            NewRotation *= Quaternion.Euler(0, 0, EndRot.z * ActivationCurveZ.Evaluate(step));
            if (!Local)
            {
                transform.rotation = NewRotation;
            }
            else
            {
                transform.localRotation = NewRotation;
            }

        }
        void OnValidate()
        {
            if (Fire)
            {
                Fire = false;
                Play();
            }

        }
        protected override void OnDone()
        {
            EndRot *= DIR;
            base.OnDone();
        }
    }
}
