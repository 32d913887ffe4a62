// Engine stand-in: UI text and images (Graphic, Image, RawImage, Text; plain holders of what the code sets).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter = 4 }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;

        /// <summary>
        /// Only stores the color; Unity also marks the graphic to be redrawn.
        /// </summary>
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TextAnchor alignment { get; set; }
    }
}
