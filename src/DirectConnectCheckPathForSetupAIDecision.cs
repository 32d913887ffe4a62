/*
 * Decision that is true when the shared navigation path is SETUP, which RegistrationAIController
 * sets on entering RegistrationSetupRobotState; it gives false for controllers other than
 * DirectConnectAIController.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DirectConnect/DirectConnectCheckPathForSetupAIDecision")]
public class DirectConnectCheckPathForSetupAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller as DirectConnectAIController != null)
        {
            return decision(controller as DirectConnectAIController);
        }
        return false;
    }

    private bool decision(DirectConnectAIController controller)
    {
        return controller.navigationState.path == ConnectivityNavigationState.Path.SETUP;
    }
}
