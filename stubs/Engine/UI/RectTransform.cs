// Engine stand-in: RectTransform (a Transform holding the UI layout values; anchoredPosition is localPosition x/y).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Vertical = 1 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        /// <summary>
        /// Here it is just localPosition. Unity measures it from the anchors' reference point, so
        /// the two agree only when that point is the parent's pivot, as with centred anchors in a
        /// centred parent.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // Size of the parent's rectangle (zero when the parent is not a RectTransform).
        Vector2 ParentSize()
        {
            RectTransform p = m_Parent as RectTransform;
            return p == null ? Vector2.zero : p.rect.size;
        }

        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(ParentSize(), m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - ParentSize()[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
        }
    }
}
