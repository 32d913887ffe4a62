/*
 * Queues an impulse along the catcher's last ray direction, turned by the UP Euler angles and
 * scaled by forceMultiplier, and applies it on the next physics step.
 */
using UnityEngine;

public class ARPhysicsObject : MonoBehaviour {

    public TouchCatcher MyCatcher;

    public Vector3 Force;

    public bool AddForce;

    public Rigidbody myRigigbody;

    public float forceMultiplier = 1;

    public Vector3 UP = new Vector3(-90, 0, 0);


    public void applyForce()
    {

        Force += Quaternion.Euler(UP) * (MyCatcher.TouchRayDIR.normalized * forceMultiplier);

        AddForce = true;
    }

	public void FixedUpdate () {

        if(AddForce)
        {
            myRigigbody.AddForce(Force, ForceMode.Impulse);
            Force = Vector3.zero;
            AddForce = false;
        }
	
	}
}
