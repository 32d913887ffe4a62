/*
 * Decision that is true once the configure chain has finished and the controller timer, reset on
 * each state entry, has passed four seconds; other controller types give false.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DCModeAConfiguredAIDecision")]
public class DCModeAConfiguredAIDecision : AI_Decision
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
        return controller.configured && controller.timer>4;
    }
}
