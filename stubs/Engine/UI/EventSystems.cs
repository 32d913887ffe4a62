// Engine stand-in: UnityEngine.EventSystems (the current EventSystem and its selected object, event data, handler interfaces).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used { get { return m_Used; } }
        public virtual void Use() { m_Used = true; }
        public virtual void Reset() { m_Used = false; }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public GameObject selectedObject
        {
            get { return m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public bool dragging { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    // The newest enabled EventSystem is the current one. Selecting an object sends OnDeselect to the
    // old selection and OnSelect to the new one.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        GameObject m_Selected;
        bool m_Selecting;

        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => !Object.IsAlive(s));
                return s_Systems.Count == 0 ? null : s_Systems[s_Systems.Count - 1];
            }
            set
            {
                s_Systems.Remove(value);
                if (Object.IsAlive(value)) s_Systems.Add(value);
            }
        }

        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        public GameObject currentSelectedGameObject { get { return m_Selected; } }
        public bool alreadySelecting { get { return m_Selecting; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            m_Selecting = true;
            try
            {
                if (selected == m_Selected) return;
                GameObject old = m_Selected;
                if (old != null)
                    foreach (IDeselectHandler h in old.GetComponents<IDeselectHandler>()) if (IsLive(h)) h.OnDeselect(pointer);
                m_Selected = selected;
                if (selected != null)
                    foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>()) if (IsLive(h)) h.OnSelect(pointer);
            }
            finally { m_Selecting = false; }
        }

        static bool IsLive(object handler)
        {
            Behaviour b = handler as Behaviour;
            return b == null || b.isActiveAndEnabled;
        }

        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        void OnEnable() { current = this; }
        void Start() { if (m_Selected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject); }
        void OnDisable() { s_Systems.Remove(this); }
    }
}
