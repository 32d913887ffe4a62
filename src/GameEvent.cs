/*
 * Keeps a list of listener components on a ScriptableObject asset and, when raised, calls each
 * listener's handler. Listeners join and leave through the add and remove methods, which log an
 * error instead of throwing when asked to add a duplicate or remove an unknown entry.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class GameEvent : ScriptableObject
{
    [TextArea(3, 10)]
    public string Description = "When this event should be called";
    List<GameEventListener> listeners = new List<GameEventListener>();
    public void Raise()
    {
        // Walks backwards so a listener that removes itself during its response does not shift
        // entries still to be visited.
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            if (listeners[i] != null)
            {
                listeners[i].OnEventRaised();
            }else
            {
                Debug.LogError("Listener is Null !!!");
            }

        }
    }

    public int listenerCount
    {
        get
        {
            if (listeners != null)
                return listeners.Count;
            else
                return 0;
        }
    }

    public void AddEventListener(GameEventListener newListener)
    {
        if (!listeners.Contains(newListener))
            listeners.Add(newListener);
        else
            Debug.LogError("Event Listener is trying to subscribe to a event it is already apart of !!! Object = " + newListener.name);
    }

    public void RemoveEventListener(GameEventListener OldListener)
    {
        if (listeners.Contains(OldListener))
            listeners.Remove(OldListener);
        else
            Debug.LogError("Event Listener is trying to Remove to a event it is not apart of !!! Object = " + OldListener.name);
    }

}
