/*
 * Plays the bling named by StartID and stops the one named by StopID on this object. Both names
 * are set on the component.
 */
using UnityEngine;

public class TacticalPulseBlingManager : MonoBehaviour
{
    public string StartID;
    public string StopID;

    public void StartBracket()
    {
        BlingMaster.PlayBling(this.StartID, this.gameObject);
    }

    public void StopBracket()
    {
        BlingMaster.StopBling(this.StopID, this.gameObject);
    }
}
