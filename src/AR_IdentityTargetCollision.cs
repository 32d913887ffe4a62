/*
 * Logs each collision and forwards it to the parent as an OnCollisionEnter message.
 */
using UnityEngine;


public class AR_IdentityTargetCollision : MonoBehaviour
{

    private void OnCollisionEnter(Collision collision)
    {

        Debug.Log("AR_IdentityTargetCollision " + gameObject.name);
        this.transform.parent.SendMessage("OnCollisionEnter", collision);

    }
}
