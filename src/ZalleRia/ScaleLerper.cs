/*
 * Scales the transform between StartScale and EndScale, each multiplied per axis by the
 * StartingScale captured in the base Awake, with separate curves for Y and Z.
 */
using UnityEngine;

namespace ZalleRia
{
    public class ScaleLerper : CORE_LerpHelperBase
    {
        Vector3 temp = Vector3.zero;

        AnimationCurve ActivationCurveX;
        public AnimationCurve ActivationCurveY;
        public AnimationCurve ActivationCurveZ;
        public Vector3 EndScale = Vector3.one, StartScale = Vector3.zero;

        public override void Start()
        {
            ActivationCurveX = ActivationCurve;
            base.Start();

        }
        public override void Play(bool Call_Callback = true)
        {
            base.Play(Call_Callback);
            // Logic runs right away on Play, so the scale for the current Timer is applied this
            // frame rather than on the next Update.
            Logic();
        }
        public override void Logic()
        {
            base.Logic();
            // Example: StartScale.x 0, EndScale.x 1, a curve value of 0.5 and StartingScale.x 2
            // give x 1. The X axis reads ActivationCurve directly.
            temp.x = Mathf.LerpUnclamped(StartScale.x, EndScale.x, ActivationCurve.Evaluate(step)) * StartingScale.x;
            temp.y = Mathf.LerpUnclamped(StartScale.y, EndScale.y, ActivationCurveY.Evaluate(step)) * StartingScale.y;
            temp.z = Mathf.LerpUnclamped(StartScale.z, EndScale.z, ActivationCurveZ.Evaluate(step)) * StartingScale.z;
            transform.localScale = temp;
        }
    }
}
