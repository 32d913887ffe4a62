using UnityEngine.Events;

namespace ZalleRia
{
    /// <summary>
    /// An event that CORE_LerpHelperBase fires when its step passes StepTime (0 to 1).
    /// </summary>
    [System.Serializable]
    public class StepEvent
    {
        public float StepTime;
        public UnityEvent myStepEvent = new UnityEvent();
    }
}
