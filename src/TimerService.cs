/*
 * Runs one-shot delayed callbacks timed by real time since startup, so the time scale does not
 * stretch them. Add records the start time and duration and returns a copy of the entry, which
 * Remove later matches by value. Update polls each frame and fires the expired entries. Each Awake
 * replaces the static instance, and when none exists the static calls do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerService : MonoBehaviour {

    static TimerService instance = null;

    public struct Callback
    {
    public System.Action<bool>  callback;
    public float                duration;
    public float                start_time;
    public bool expired(float t)
    {
        // Strict test: an entry started at 10 with duration 2 fires on the first frame with a time
        // above 12.
        return ((t - start_time) > duration);
    }
    public void call()
    {
        // Always passes true.
        callback(true);
    }

    }
    private List<Callback> callbacks = new List<Callback>();
    private List<Callback> expireds  = new List<Callback>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        clear();
        instance = null;
    }

    // Update is called once per frame
    void Update()
    {
        checkcallbacks();
    }

    void checkcallbacks()
    {
        int i;
        int n = callbacks.Count; // capture the count as we test...

        if (n > 0)
        {
            float rt = Time.realtimeSinceStartup;

            for (i = 0; i < n; i++)
            {
                Callback c = callbacks[i];
                if (c.expired(rt))
                {
                    expireds.Add(c);
                }
            }
            // will still be in the callback list
            for (i = 0; i < expireds.Count; i++)
            {
                // All expired entries are removed before any is called, so a callback may Add or
                // Remove timers without disturbing this pass, and new timers wait for the next
                // frame.
                callbacks.Remove(expireds[i]);
            }

            // call the expired methods
            for (i = 0; i < expireds.Count; i++)
            {
                expireds[i].call();
            }

            expireds.Clear();
        }
    }

    public static Callback Add(float duration, System.Action<bool>  callback_)
    {
        if (instance != null)
        {
            return instance.add(duration, callback_);
        }
        // Without an instance, the returned entry is never registered.
        return new Callback();
    }
    private Callback add(float duration, System.Action<bool>  callback_)
    {
        Callback c = new Callback();

        c.duration = duration;
        c.start_time = Time.realtimeSinceStartup;
        c.callback = callback_;

        callbacks.Add(c);

        return c;
    }

    public static void Remove(Callback c)
    {
        if (instance != null)
        {
            instance.remove(c);
        }
    }

    private void remove(Callback c)
    {
        // List.Remove compares struct fields, so an entry matches only if its callback, duration
        // and start time all equal those of the entry Add returned.
        callbacks.Remove(c);
    }

    public static void Clear()
    {
        if (instance != null)
        {
            instance.clear();
        }
    }

    private void clear()
    {
        callbacks.Clear();
    }

}
