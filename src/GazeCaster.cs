/*
 * Each physics step while IsGazeActive is set, casts a ray GazeDistance long along
 * ActiveObserver's forward axis against GazeLayer. On a hit, it stores whatever the hit object's
 * IObservable<GazeCaster> component returns from Observered(this) as ObservedObject. A miss or an
 * inactive gaze clears it, and SetUp sets the flag and observer and forgets any earlier target.
 */
using UnityEngine;

public class GazeCaster : MonoBehaviour {

  
	public LayerMask GazeLayer;
    public Transform ActiveObserver;
    public bool IsGazeActive;

    public GazeObject ObservedObject;
	public float GazeDistance = 25.0f;
 
    public void SetUp(bool ActiveGaze, Transform CasterTransform)
    {
        IsGazeActive = ActiveGaze;
        ActiveObserver = CasterTransform;
        ObservedObject = null;
    }
    
    private void FixedUpdate()
	{
		if (IsGazeActive)
		{
            if (ActiveObserver != null)
            {
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ActiveObserver.position, ActiveObserver.forward, out hit, GazeDistance, GazeLayer.value))
                {

                    ObservedObject = hit.transform.
                    GetComponent<IObservable<GazeCaster>>().Observered(this);
                }
                else
                {
                    ObservedObject = null;
                }
            }
            else
            {
                Debug.LogError("No Active Observer!!! Can Not Gaze Cast!!");
            }
			
		}
        else if(ObservedObject != null)
        {
            ObservedObject = null;
        }
    }
}
