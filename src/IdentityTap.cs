/*
 * Keeps the latest instance in a static field so Tapped can store a callback on it. Start
 * subscribes the object to TapService2D, and tapDownOn invokes that callback with true.
 */
using UnityEngine;
using System;

public class IdentityTap : MonoBehaviour {
    static IdentityTap instance = null;
    System.Action<bool> callback;

    void Awake()
    {
        instance = this;
    }

	void Start () {
        TapService2D.Subscribe(this.gameObject);

	}

    void OnDestroy()
    {
        instance = null;
        TapService2D.Unsubscribe(this.gameObject);
    }
	
	// Update is called once per frame
	void Update () {

	}

    public static void Tapped(System.Action<bool> callback_)
    {
        instance.tapped(callback_);
    }

    void tapped(System.Action<bool> callback_)
    {
        // Replaces any earlier callback, so only the most recent one is called.
        callback = callback_;
    }

    public virtual void tapDownOn()
    {
        Debug.Log("got tap ");
        if (null != callback)
        {
            callback(true);
        }
    }
    public virtual void tapUpOn() { }
    public virtual void tapUpOff() { }
}
