/*
 * Relays a call: ObjectCallBack logs, then sends the CallBackName message to CallBackObject, which
 * Start only warns about when unset.
 */
using UnityEngine;

public class BlingCallBack : MonoBehaviour {

    public GameObject CallBackObject;
    public string CallBackName;

    // Use this for initialization
    void Start () {
        if(CallBackObject == null)
        {
            Debug.Log( "NO CALL BACK OBJECT!!!" );
        }

    }

    public void ObjectCallBack()
    {
        Debug.Log("CallBack called on "+ gameObject.name);       
        CallBackObject.SendMessage(CallBackName);
    }
}
