// Engine stand-in: Canvas, CanvasGroup, CanvasRenderer and CanvasScaler (plain holders of what the code sets).

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        /// <summary>
        /// Does nothing in this stub; Unity stores the alpha that the renderer applies to what it
        /// draws.
        /// </summary>
        public void SetAlpha(float alpha) { }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : EventSystems.UIBehaviour
    {
    }
}
