/*
 * On Awake, reads the screen aspect through the main camera, or any camera, and rescales this
 * object when the aspect exceeds GameState.UberAspectNormalMax: both axes beyond
 * UberAspectStretchMax, otherwise only height. The scale is that maximum divided by the aspect, or
 * OverRideScale. The component then destroys itself and leaves the object in place.
 */
using UnityEngine;

public class UberScaler : MonoBehaviour 
{
    public bool OverRide; 
    public float OverRideScale = 2.0f; 

	// Use this for initialization

	void Awake () 
    {
        float fScale; 
        Camera camera = Camera.main; 
        if (null == camera)
        {
            camera = GameObject.FindObjectOfType<Camera>(); 
        }
        float fSize = camera.orthographicSize * 2.0f;
        float fWidth = fSize / Screen.height * Screen.width; 

        float fAspect = fWidth / fSize;
        Debug.Log("aspectRatio = " + fAspect + "  Max = " + GameState.UberAspectNormalMax);

        if (fAspect > GameState.UberAspectNormalMax)
        {
            if (OverRide == false)
            {
                // An aspect of 2.0 against a maximum of 1.5 would give a scale of 0.75.
                fScale = GameState.UberAspectNormalMax / fAspect;
            }
            else
            {
                fScale = OverRideScale; 
            }
            Debug.Log("Scale = " + fScale);

            if (fAspect > GameState.UberAspectStretchMax)
            {
                transform.localScale = new Vector3(fScale, fScale, 1.0f);
            }
            else
            {
                transform.localScale = new Vector3(1.0f, fScale, 1.0f);
            }
        }
   
        DestroyObject(this);
	}
}
