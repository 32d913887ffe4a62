/*
 * Ties a component's enabled state to a GameEvent: enabling subscribes it, disabling unsubscribes
 * it, and each raise invokes the Inspector-assigned Response; DEBUG_EVENTS logs these steps.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEventListener : MonoBehaviour
{
    public bool DEBUG_EVENTS;
    public GameEvent myEvent;
    public UnityEvent Response;
    private void OnEnable()
    {
        if ( DEBUG_EVENTS && myEvent != null)
            Debug.Log("Adding " + name + " To GameEvent " + myEvent.name);
        myEvent.AddEventListener(this);
    }

    private void OnDisable()
    {
        if (DEBUG_EVENTS && myEvent != null)
            Debug.Log("Removing " + name + " From GameEvent " + myEvent.name);
        myEvent.RemoveEventListener(this);
    }

    public void OnEventRaised()
    {
        if (DEBUG_EVENTS)
            Debug.Log(name + " Rasied From GameEvent " + myEvent.name);
        // Skips invocation when no UnityEvent instance is assigned.
        if (Response != null)
        {
            Response.Invoke();
        }
    }
}
