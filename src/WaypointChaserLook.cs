/*
 * Forwards trigger contacts with colliders tagged MainCamera to a single registered callback as
 * enter, stay or exit events. lookEvent replaces any earlier callback, and no event is sent before
 * one is set. One CollisionEvent object is reused and overwritten for every event, so a callback
 * should copy what it needs rather than keep the object.
 */
using System;
using UnityEngine;

public class WaypointChaserLook : MonoBehaviour
{
    public class CollisionEvent
    {
        public CollisionState state;
        public Transform transform;
    }
    public enum CollisionState
    {
        NONE,
        ENTER,
        STAY,
        EXIT
    }

    private Action<CollisionEvent> callback;
    private CollisionEvent ce = new CollisionEvent();

	public void lookEvent(Action<CollisionEvent> cb)
    {
        callback = cb;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "MainCamera")
        {
            ce.state = CollisionState.ENTER;
            ce.transform = other.transform;
            if (callback != null)
                callback(ce);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "MainCamera")
        {
            ce.state = CollisionState.STAY;
            ce.transform = other.transform;
            if (callback != null)
                callback(ce);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "MainCamera")
        {
            ce.state = CollisionState.EXIT;
            ce.transform = other.transform;
            if (callback != null)
                callback(ce);
        }
    }
}
