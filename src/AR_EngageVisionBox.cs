/*
 * Tracks whether a collider tagged ObjectTag is inside this trigger and, while it stays, whether
 * its forward is within AngleTolerance degrees of this object's forward. Leaving clears both flags
 * and resets Angle to -1.
 */
using UnityEngine;

public class AR_EngageVisionBox : MonoBehaviour
{

    public string ObjectTag = string.Empty;
    public bool TargetInBounds = false;
    public bool TargetAlignedToGoal = false;
    public float Angle = -1;
    public float AngleTolerance = 5;

    Vector3 PlayerERot = Vector3.zero;

    private void OnTriggerEnter(Collider other) {

        if (other.tag == ObjectTag) {
            TargetInBounds = true;
        }

    }

    private void OnTriggerStay(Collider other)
    {

        if (other.tag == ObjectTag)
        {
            // Vector3.Angle is unsigned, from 0 to 180. With tolerance 5, a 4 degree offset counts
            // as aligned, but exactly 5 does not.
            Angle = Vector3.Angle(other.transform.forward, transform.forward);

            if (AngleTolerance > Angle)
            {
                TargetAlignedToGoal = true;
            }
            else
            {
                TargetAlignedToGoal = false;
            }          
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == ObjectTag)
        {
            TargetInBounds = false;
            TargetAlignedToGoal = false;
            Angle = -1;
        }

    }
}
