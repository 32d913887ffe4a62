using UnityEngine;

public class QuickInput : MonoBehaviour {

    public QuickInput() {

    }

    // Example function returning the current change in distance between zero, one or more fingers  
    // touching the screen. Useful for detecting a pinching motion
    public float GetPinchDelta() {

        if (Input.touchCount == 2) {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDelta = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDelta = (touchZero.position - touchOne.position).magnitude;
            
            // Positive when the fingers spread, negative when they pinch, in screen pixels this
            // frame; 0 unless exactly two touches are down.
            return -(prevTouchDelta - touchDelta);

        }

        return 0;
    }
    
    public float GetOneTouchDelta() {
        if (Input.touchCount == 1) {

            Touch touchZero = Input.GetTouch(0);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            // Distance only, with no direction; 0 unless exactly one touch is down.
            return (touchZeroPrevPos - touchZero.position).magnitude;
        }
        return 0;
    }
}
