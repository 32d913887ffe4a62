/*
 * Decision that is true when NetworkService's current IP address equals
 * ClientService.local_address; other controller types give false.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DCModeAGotIPFromRobotAIDecision")]
public class DCModeAGotIPFromRobotAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller as DCModeAAIController != null)
        {
            return decision(controller as DCModeAAIController);
        }
        return false;
    }

    private bool decision(DCModeAAIController controller)
    {
        string ip = NetworkService.IPAddress;
        Debug.Log("DCModeAGotIPFromRobotAIDecision ip= [" + ip + "]");
        // This is an exact string comparison, so the same address written in a different form does
        // not match. The address is logged on every evaluation.
        if ( ip == ClientService.local_address)
        {
            return true;
        }
        return false;
    }
}
