/*
 * AI decision that fires one random animation trigger and stops the agent. It does so only while
 * Timer has not passed the action duration for the current state and the agent is still moving,
 * and returns true only on that call.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/TileAgent/Decison/PickRandomAnimation")]
public class WCAI_RandomAnimationDecison : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller is WaypointChaserController)
        {
            return PickRandomAnimation(controller as WaypointChaserController);
        }
        Debug.Log("Worng controller for this decision!!! " + controller.name);
        return false;
    }

    private bool PickRandomAnimation(WaypointChaserController controller)
    {
        if(controller.setTimeBetweenActions >= controller.Timer && !controller.myAgent.isStopped)
        {
            controller.myAgent.isStopped = true;
            // Integer Random.Range excludes its maximum, so every trigger index is valid; an empty
            // array throws.
            controller.MyAnimator.SetTrigger(controller.TriggerAnimations[UnityEngine.Random.Range(0, controller.TriggerAnimations.Length)]);
            return true;
        }
        return false;
    }
}
