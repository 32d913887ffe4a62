// Engine stand-in: UnityEngine.EventSystems (the current EventSystem and its selected object, pointer event data).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    // The newest enabled EventSystem is the current one.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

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

        public GameObject currentSelectedGameObject { get; internal set; }

        void OnEnable() { current = this; }
        void OnDisable() { s_Systems.Remove(this); }
    }
}
