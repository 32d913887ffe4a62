/*
 * AI action that triggers fire2 on a waypoint chaser once, guarded by the fired flag.
 */
using UnityEngine;
using UnityEngine.AI;
    
[CreateAssetMenu (menuName = "AI/TileAgent/Action/Waypoint/WC_WaypointStunnedAIAction")]
public class WC_WaypointStunnedAIAction : AI_Action {
    public override  void Act(AI_StateController controller) {
        if (controller is WaypointChaserController) {
            stunned(controller as WaypointChaserController);
        } else {
            Debug.Log("!WaypointChaserController controller used with " + controller.name);
        }
    }

    /**
     * play stunned animation
     */
    public void stunned( WaypointChaserController controller) {
        // fired is the same flag the tapped action checks, so whichever of fire1 or fire2 runs
        // first blocks the other until fired is reset.
        if (!controller.fired) {
            controller.fire2();
            controller.fired = true;
        }
    }
}
