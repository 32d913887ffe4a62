/*
 * Decision that is true after more than 20 seconds on the controller timer, counted from entry
 * into the current state because the DCModeA controller resets timer there.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DCModeAWaitAfterAPModeToConnectAIDecision")]
public class DCModeAWaitAfterAPModeToConnectAIDecision : AI_Decision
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
        return controller.timer > 20;
    }
}
