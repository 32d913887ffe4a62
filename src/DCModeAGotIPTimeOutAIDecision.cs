/*
 * Decision that fires once the controller timer passes 30 seconds; because the DCModeA controller
 * zeroes timer on each state entry, it measures time spent in the current state.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DCModeAGotIPTimeOutAIDecision")]
public class DCModeAGotIPTimeOutAIDecision : AI_Decision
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
        return controller.timer > 30;
    }
}
