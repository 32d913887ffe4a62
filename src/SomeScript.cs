/*
 * Prints a message on each gaze enter, stay and exit of the GazeObject on this object.
 */
using UnityEngine;

[RequireComponent(typeof(GazeObject))]
public class SomeScript : MonoBehaviour
{

    public GazeObject MyGazeObject;

    // Use this for initialization
    void Start()
    {
        if (MyGazeObject == null)
        {
            MyGazeObject = GetComponent<GazeObject>();
        }
        // Subscribed only once in Start, so the handlers are lost after GazeObject's OnDisable
        // clears its events.
        MyGazeObject.OnGazeEnter += PrintOnEnter;
        MyGazeObject.OnGazeStay += PrintOnStay;
        MyGazeObject.OnGazeExit += PrintOnExit;
    }

    void PrintOnEnter()
    {
        print("HIT ENTER");
    }

    void PrintOnExit()
    {
        print("HIT EXIT");
    }

    void PrintOnStay()
    {
        print("HIT STAY");
    }
}
