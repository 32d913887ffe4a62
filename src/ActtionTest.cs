/*
 * Subscribes two logging handlers to a lerper's play and done events when the component starts,
 * and unsubscribes them when it is destroyed.
 */
using ZalleRia;
using UnityEngine;
using UnityEngine.Events;

public class ActtionTest : MonoBehaviour
{
    public CORE_LerpHelperBase MyLerper;
    UnityAction MyPlayEvent;
    UnityAction MyDoneEvent;
    private void Start()
    {
        MyPlayEvent += PlayDebug;
        MyDoneEvent += OnDoneDebug;
        MyLerper.AddOnPlayEvent(MyPlayEvent);
        MyLerper.AddOnDoneEvent(MyDoneEvent);
    }
    private void OnDestroy()
    {
        // Removal passes the same stored delegate instances that Start added, so the listeners
        // match and are taken off.
        MyLerper.RemoveOnPlayEvent(MyPlayEvent );
        MyLerper.RemoveOnDoneEvent(MyDoneEvent);
        MyPlayEvent = null;
        MyDoneEvent = null;
    }

    public void PlayDebug()
    {
        Debug.Log("OnPlay!!");
    }
    void OnDoneDebug()
    {
        Debug.Log("OnDone!!");
    }
}
