/*
 * Serializable choice between a shared global GameEvent and a per-owner local one, picked by
 * useGlobal. In local mode the event is created when the first listener is added and destroyed
 * once a removal leaves its listenerCount at 0.
 */
using UnityEngine;

[System.Serializable]
public class GameEventReference
{

    [SerializeField]
    bool useGlobal;

    [SerializeField]
    GameEvent localEvent;

    [SerializeField]
    GameEvent globalEvent;

    public GameEvent Event
    {
        get{
            if (useGlobal)
                return globalEvent;
            else
                return localEvent;
        }
    }

    public void AddEventListener(GameEventListener newListener)
    {
        if (useGlobal)
            globalEvent.AddEventListener(newListener);
        else
        {
            // A new local event is named after its first listener, e.g. a listener named "Door"
            // gives "Door LOCAL EVENT".
            if (localEvent == null)
                BuildLocalEvent(newListener);
            else
                localEvent.AddEventListener(newListener);
        }
    }

    public void RemoveEventListener(GameEventListener OldListener)
    {
        if (useGlobal)
            globalEvent.RemoveEventListener(OldListener);
        else
        {
            if (localEvent != null)
            {
                localEvent.RemoveEventListener(OldListener);
                // Only the local event is destroyed this way; the global one is never destroyed
                // here.
                if (localEvent.listenerCount == 0)
                    DestroyLocalEvent();
            }
        }
    }


    private void BuildLocalEvent(GameEventListener newListener)
    {
        localEvent = ScriptableObject.CreateInstance<GameEvent>();
        localEvent.name = newListener.name + " LOCAL EVENT";
        localEvent.AddEventListener(newListener);
    }

    private void DestroyLocalEvent()
    {
        Object.DestroyObject(localEvent);
    }

}
