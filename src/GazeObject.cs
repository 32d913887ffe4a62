/*
 * Receives gaze reports from a GazeCaster and turns them into enter, per-frame stay and exit
 * events. Only the first report while unobserved raises enter and starts a coroutine. That
 * coroutine raises stay each frame until the caster observes something else, then raises exit and
 * clears the observer.
 */
using UnityEngine;
using System.Collections;

public class GazeObject : MonoBehaviour, IObservable<GazeCaster>
{
    public bool BeingObservered;
    public System.Action OnGazeEnter;
    public System.Action OnGazeExit;
    public System.Action OnGazeStay;

    public GazeCaster MyObserver;

    private void OnDisable()
    {
        BeingObservered = false;
        MyObserver = null;

        // Dropping every subscriber means components must subscribe again after re-enabling, as
        // GazeMicroActionTarget does in TurnOn.
        OnGazeEnter = null;
        OnGazeExit = null;
        OnGazeStay = null;
    }

    void Start()
    {
        MyObserver = null;
    }

    public GazeObject Observered(GazeCaster Obsever)
    {
        BeingObservered = true;
        // Further reports while already observed only set the flag and do not restart the
        // coroutine.
        if (MyObserver == null)
        {
            MyObserver = Obsever;

            if (OnGazeEnter != null)
            {
                OnGazeEnter();
            }

            StartCoroutine(GazeUpdate());
        }
        return this;
    }

    IEnumerator GazeUpdate()
    {
        while (MyObserver.ObservedObject == this)
        {
            if (OnGazeStay != null)
            {
                OnGazeStay();
            }
            yield return null;
        }
        if (OnGazeExit != null)
        {
            OnGazeExit();
        }
        MyObserver = null;
        BeingObservered = false;
    }
}
