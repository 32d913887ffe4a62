/*
 * Each LateUpdate, reads the latest VideoService sensor snapshot, then moves this object
 * GoalDistance units along Target's forward direction and turns it to face Target, optionally
 * logging both steps.
 */
using UnityEngine;

public class TilitScriptTest : MonoBehaviour {

    public Transform Target;
    VideoService.SensorData ss;
    public bool DebugData;
    public float RobotZTilt; 


    public float GoalDistance = 10;
    public Vector3 RotOffset = Vector3.zero;


    private void LateUpdate()
    {
        ss = VideoService.Sensors();

        Vector3 goalPos = Target.position + (Target.forward * GoalDistance);
        transform.position = goalPos;
        if (DebugData)
        {
            Debug.Log("Step one - POS, Target = " + Target.position + " GoalPos = " + transform.position);
        }

        // LookAt runs after the move, so the rotation points from the new position back at Target.
        transform.LookAt(Target);
        Quaternion rot = transform.localRotation;
        if (DebugData)
        {
            Debug.Log("Step two - ROT = " + rot.eulerAngles);
        }
        
        
    }  
}
