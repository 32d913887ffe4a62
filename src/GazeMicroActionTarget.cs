/*
 * Turns sustained gaze on a GazeObject into a single order. While the gaze-stay event fires, a
 * timer accumulates; once it reaches GazeTime, the target sends its action type to the
 * MicroActionController and switches itself off. TurnOn runs on enable: it subscribes to the gaze
 * events, enables the collider, registers with the shared distance display and shows the "off"
 * objects. TurnOff runs on disable and after firing: it removes the subscriptions and, only when
 * fired, swaps to the "on" objects. Other components can hold back firing through WaitForAnimation
 * and can hook OnGazeUpdate to follow progress each frame.
 */
using UnityEngine;

[RequireComponent(typeof(GazeObject))]
public class GazeMicroActionTarget : MonoBehaviour
{
    /// <summary>
    /// Static, so every target shares one display, looked up on first use.
    /// </summary>
    private static GazeDistanceDisplay distanceDisplay;
    public bool isTargetable = true;
    public bool IsOn;
    public bool FORCE_UPDATE;
    public bool ActiveAndEnabled;
    /// <summary>
    /// While this is true, a completed timer does not fire. GazeWarmupSprites clears it when its
    /// last sprite step is reached.
    /// </summary>
    public bool WaitForAnimation;
    public System.Action OnOrderSelect;
    public System.Action OnGazeUpdate;

    public Collider MyCollider;
    public GameObject[] DisplayObjectsOFF;
    public GameObject[] DisplayObjectsON;
    public bool fired;
    public GazeObject MyGazeObject;

    public MicroActionController MAC;
    public MicroActionController.ActionType MyActionType;
    public float GazeTime = 2f;
    /// <summary>
    /// Seconds of gaze so far. GazeExit and TurnOff reset it to 0.
    /// </summary>
    float Timer;

    public GazeObjectAnimation gazeAnimation;

    private GazeDistanceDisplay DistanceDisplay
    {
        get
        {
            // The search runs again on every access for as long as no display has been found.
            if(null == distanceDisplay)
            {
                distanceDisplay = FindObjectOfType<GazeDistanceDisplay>();
            }
            return GazeMicroActionTarget.distanceDisplay;
        }
    }

    public float GetCompletionPercentage
    {
        get
        {
            var percentage = Timer / GazeTime;
            // Clamped so the value reads exactly 1 once the timer passes GazeTime, which
            // GazeObjectAnimation's == 1 check depends on. For example, with GazeTime 2, Timer 1.5
            // gives 0.75 and Timer 2.3 gives 1.
            return percentage > 1 ? 1 : percentage;
        }
    }

    void OnEnable()
    {
        TurnOn();
    }

    void OnDisable()
    {
        TurnOff("OnDisable");
    }

    void Start()
    {
        if (MyCollider == null)
        {
            MyCollider = GetComponent<Collider>();
        }
        MyCollider.isTrigger = false;
        MAC = FindObjectOfType<MicroActionController>();
    }

    void Update()
    {
        // Lets Update drive the timer without any gaze. GazeUpdate clears this flag once the timer
        // completes.
        if (FORCE_UPDATE)
        {
            GazeUpdate();
        }
    }

    void GazeEnter()
    {
        print("Gaze Enter");
    }

    void FireOrderMessage()
    {
        fired = true;
        if (MAC != null)
        {
            Debug.Log("Sent Order Message !!! ");
            // The action type is passed as its integer value, together with this target.
            MAC.OrderSelect((int)MyActionType, this);
        }else
        {
            Debug.Log("Sent Order Message !!! but no MAC ");
        }

        if (OnOrderSelect != null)
        {
            OnOrderSelect();
        }
        Timer = GazeTime;


        // Runs with fired already true, so TurnOff also swaps the display objects and unregisters
        // from the distance display.
        TurnOff("Action fire");

    }

    void GazeUpdate()
    {
        Timer = Timer + Time.deltaTime;
        // While WaitForAnimation is true, the timer keeps growing past GazeTime and the completion
        // percentage stays at 1.
        if (Timer >= GazeTime && !WaitForAnimation)
        {
            if (FORCE_UPDATE)
            {
                FORCE_UPDATE = false;
            }

            // The fired flag limits a gaze to one order until GazeExit or TurnOn clears it.
            if (!fired)
            {
                FireOrderMessage();
            }

            fired = true;
        }
        // Invoked on every update, including the one in which the order fires.
        if(OnGazeUpdate != null)
        {
            OnGazeUpdate();
        }
        else
        {
            Debug.Log("Nothing to update, This is an issue!!!!!");
        }
    }

    public void GazeExit()
    {
        Debug.Log("Gaze Exit");
        fired = false;
        Timer = 0;
    }

    public void TurnOff(string Name)
    {
        Timer = 0;
        isTargetable = false;
        if (MyCollider != null)
        {
            MyCollider.enabled = false;
        }


        //!! Where Removing Listerners 
        if (MyGazeObject != null)
        {
            if (MyGazeObject.OnGazeEnter != null)
            {
                MyGazeObject.OnGazeEnter -= GazeEnter;
            }
            if (MyGazeObject.OnGazeStay != null)
            {
                MyGazeObject.OnGazeStay -= GazeUpdate;
            }
            if (MyGazeObject.OnGazeExit != null)
            {
                MyGazeObject.OnGazeExit -= GazeExit;
            }
        }

        // Without a fire, the target keeps its gaze object and its distance-display entry, and
        // only stops listening and disables its collider.
        if (fired)
        {
            IsOn = false;
            MyGazeObject = null;
            DistanceDisplay.gazeObjectsPositions.Remove(this);
            if (DisplayObjectsOFF.Length > 0)
            {
                for (int I = 0; I < DisplayObjectsOFF.Length; I++)
                {
                    if (DisplayObjectsOFF[I] != null)
                    {
                        DisplayObjectsOFF[I].SetActive(false);
                    }
                }
            }

            if (DisplayObjectsON.Length > 0 && fired)
            {
                for (int I = 0; I < DisplayObjectsON.Length; I++)
                {
                    if (DisplayObjectsON[I] != null)
                    {
                        DisplayObjectsON[I].SetActive(true);
                    }
                }
            }
        }
   
    }

    public void TurnOn()
    {
        IsOn = true;
        fired = false;
        ActiveAndEnabled = true;
        isTargetable = true;
        if (MyGazeObject == null)
        {
            MyGazeObject = GetComponent<GazeObject>();
        }

        // Where adding Listerners !!
        MyGazeObject.OnGazeEnter += GazeEnter;
        // Handlers are added on every TurnOn. GazeObject drops all its subscribers when it is
        // disabled.
        MyGazeObject.OnGazeStay += GazeUpdate;
        MyGazeObject.OnGazeExit += GazeExit;

        if (MyCollider != null)
        {
            MyCollider.enabled = true;
        }
        else
        {
            MyCollider = GetComponent<Collider>();
            MyCollider.enabled = true;
        }



        // Each TurnOn adds this target to the shared list; only a TurnOff after firing removes it.
        DistanceDisplay.gazeObjectsPositions.Add(this);


        // Restores the idle visuals: the "off" set is shown and the "on" set is hidden, and null
        // slots are logged and skipped.
        if (DisplayObjectsOFF.Length > 0)
        {
            for(int I = 0; I < DisplayObjectsOFF.Length; I++)
            {
                if (DisplayObjectsOFF[I] != null)
                {
                    DisplayObjectsOFF[I].SetActive(true);
                }
                else
                {
                    Debug.Log(" Null object in Display Object on " + transform.name);
                }
            }
        }

        if (DisplayObjectsON.Length > 0)
        {
            for (int I = 0; I < DisplayObjectsON.Length; I++)
            {
                if (DisplayObjectsON[I] != null)
                {
                    DisplayObjectsON[I].SetActive(false);
                }
                else
                {
                    Debug.Log(" Null object in Display Object on " + transform.name);
                }
            }
        }

        if (gazeAnimation != null)
        {
            // Returns the animation to its idle state for the next gaze.
            gazeAnimation.Reset();
        }
    }
}
