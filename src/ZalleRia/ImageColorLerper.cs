/*
 * Tweens a UI Image's color from StartColor to EndColor through the base lerper's activation
 * curve. When no Image is assigned, it looks for one in the children, inactive ones included.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalleRia
{
    public class ImageColorLerper : CORE_LerpHelperBase
    {
        public Image Target;
        public Color StartColor, EndColor;
        // Start is called before the first frame update
        void Start()
        {
            if (Target == null)
            {
                Target = GetComponentInChildren<Image>(true);
            }
            if (Target == null)
            {
                Debug.Log(transform.name + " No Image Found!!!!!");
            }
        }
        public override void Logic()
        {
            base.Logic();
            // LerpUnclamped lets curve values outside 0..1 overshoot past either color.
            Target.color = Color.LerpUnclamped(StartColor, EndColor, ActivationCurve.Evaluate(step));
        }
    }
}
