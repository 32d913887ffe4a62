/*
 * Moves a target in world space from its position at Start toward EndPoint. EndPoint is entered as
 * an offset and turned into an absolute point once, in Start.
 */
using UnityEngine;
namespace ZalleRia
{
    public class TranslateLerper : CORE_LerpHelperBase
    {
        public Transform Target;
        Vector3 StartPoint;
        public Vector3 EndPoint;

        public override void Start()
        {
            if (Target == null)
            {
                Target = transform;
            }
            StartPoint = Target.position;
            // Example: a target at (1,0,0) with EndPoint (0,2,0) ends at (1,2,0).
            EndPoint = StartPoint + EndPoint;
            base.Start();
        }
        public override void Logic()
        {
            base.Logic();
            Target.position = Vector3.LerpUnclamped(StartPoint, EndPoint, ActivationCurve.Evaluate(step));
        }
    }
}
