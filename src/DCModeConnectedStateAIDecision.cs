/*
 * Decision that is true for every navigation path except DIRECT, which RegistrationAIController
 * sets on entering RegistrationHasRobotGotoDirectConnectState; any other controller type gives
 * false.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DCModeA/DCModeConnectedStateAIDecision")]
public class DCModeConnectedStateAIDecision : AI_Decision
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
        if(controller.navigationState.path == ConnectivityNavigationState.Path.DIRECT)
        {
            return false;
        }
        return true;
    }
}
