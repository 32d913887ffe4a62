/*
 * Decision that is true while ClientService reports an open client connection; it ignores the
 * controller's own state and gives false for any controller other than DCModeAAIController.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DCModeAClientConnectedAIDecision")]
public class DCModeAClientConnectedAIDecision : AI_Decision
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
        return ClientService.IsConnected;
    }
}
