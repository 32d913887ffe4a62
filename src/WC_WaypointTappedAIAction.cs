/*
 * AI action that triggers fire1 on a waypoint chaser once, then sets fired so later calls do
 * nothing; the stunned action shares this flag.
 */
using UnityEngine;
using UnityEngine.AI;
    
[CreateAssetMenu (menuName = "AI/TileAgent/Action/Waypoint/WC_WaypointTappedAIAction")]
public class WC_WaypointTappedAIAction : AI_Action {
    public override  void Act(AI_StateController controller) {
        if (controller is WaypointChaserController) {
            next(controller as WaypointChaserController);
        } else {
            Debug.Log("!WaypointChaserController controller used with " + controller.name);
        }
    }
    /**
 * play tapped animation
 */
    public void next( WaypointChaserController controller) {
        if (!controller.fired) {
            controller.fire1();
            controller.fired = true;
        }
    }
}
