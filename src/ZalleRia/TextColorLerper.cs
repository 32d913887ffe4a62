/*
 * Tweens a Text color linearly by step, from the color it had at Awake to EndColor, without using
 * the activation curve.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ZalleRia
{
    public class TextColorLerper : CORE_LerpHelperBase
    {
        public Text TargetText;
        Color StartColor = new Color();
        public Color EndColor;
        private Color Temp = Color.white;
        void Awake()
        {
            // TargetText has to be assigned before Awake, because it is read here.
            StartColor = TargetText.color;
        }
        public override void Logic()
        {
            base.Logic();
            Temp = Color.LerpUnclamped(StartColor, EndColor, step);
            TargetText.color = Temp;
        }
    }
}
