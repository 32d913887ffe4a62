/*
 * Receives down, hold and up notifications from casters, keeps the latest ray direction in
 * TouchRayDIR for readers such as ARPhysicsObject, and forwards each one either to the inspector
 * UnityEvents or, once UseSystemAction has been called, to code callbacks instead; nothing here
 * switches back to the UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

public class TouchCatcher : MonoBehaviour
{
    /// <summary>
    /// UP, DOWN and HOLD are passed to callbacks to say which notification fired.
    /// </summary>
    public enum TouchState
    {
        UP =0,
        DOWN = 1,
        HOLD = 2
    };

    /// <summary>
    /// Holds the layer index returned by NameToLayer, not a bit mask; SetLayerMaskToDefault puts
    /// the object on that layer.
    /// </summary>
    LayerMask DefaultMask;

    public Vector3 TouchRayDIR;

    public UnityEvent OnTouchCastDown;

    public UnityEvent OnTouchCastUp;

    public UnityEvent OnTouchCastHold;

    public bool use_system_action = false;
    public System.Action<TouchState> callback = null;
    public System.Action<TouchState, GameObject> callbackWithObject = null;

    void Awake()
    {
        DefaultMask = LayerMask.NameToLayer("CasterInteractionLayer");
    }

    /// <summary>
    /// Dropping the callbacks releases references to their targets when the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        callback = null;
        callbackWithObject = null;
    }

    /// <summary>
    /// Assigns rather than adds, so a second registration of the same delegate type replaces the
    /// first.
    /// </summary>
    public void UseSystemAction(System.Action<TouchState> cb)
    {
        use_system_action = true;
        callback = cb;
    }

    public void UseSystemAction(System.Action<TouchState,GameObject> cb)
    {
        use_system_action = true;
        callbackWithObject = cb;
    }

    /// <summary>
    /// The overloads without a direction leave TouchRayDIR at its previous value.
    /// </summary>
    public void TouchCastDown()
    {
        if (use_system_action)
        {
            // When both callbacks are set, both fire, the plain one first.
            if (callback != null)
                callback(TouchState.DOWN);

            if (callbackWithObject != null)
                callbackWithObject(TouchState.DOWN, this.gameObject);
        }

        else
        {
            OnTouchCastDown.Invoke();
        }
    }

    public void TouchCastDown(Vector3 RayDIR)
    {
        // Stored before dispatch so handlers can read the direction of this cast.
        TouchRayDIR = RayDIR;
        if (use_system_action)
        {
            if (callback != null)
                callback(TouchState.DOWN);

            if (callbackWithObject != null)
                callbackWithObject(TouchState.DOWN, this.gameObject);
        }

        else
        {
            OnTouchCastDown.Invoke();
        }
    }

    public void TouchCastUp()
    {
        if (use_system_action)
        {
            if (callback != null)
                callback(TouchState.UP);

            if (callbackWithObject != null)
                callbackWithObject(TouchState.UP, this.gameObject);
        }

        else
        {
            OnTouchCastUp.Invoke();
        }

    }

    public void TouchCastUp(Vector3 RayDIR)
    {
        TouchRayDIR = RayDIR;
        if (use_system_action)
        {
            if (callback != null)
                callback(TouchState.UP);
            
            if (callbackWithObject != null)
                callbackWithObject(TouchState.UP, this.gameObject);
        }

        else
        {
            OnTouchCastUp.Invoke();
        }

    }

    public void TouchCastHold()
    {
        if (use_system_action)
        {
            if (callback != null)
                callback(TouchState.HOLD);

            if (callbackWithObject != null)
                callbackWithObject(TouchState.HOLD, this.gameObject);
        }
        else
        {

            OnTouchCastHold.Invoke();
        }
    }

    public void TouchCastHold(Vector3 RayDIR)
    {
        TouchRayDIR = RayDIR;

        if(use_system_action)
        {
            if (callback != null)
                callback(TouchState.HOLD);

            if (callbackWithObject != null)
                callbackWithObject(TouchState.HOLD, this.gameObject);
        }
        else
        {
            OnTouchCastHold.Invoke();
        }
    }

    public void SetLayerMaskToDefault()
    {
        this.gameObject.layer = DefaultMask;
    }

}
