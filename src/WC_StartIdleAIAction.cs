/*
 * AI action that calls the waypoint chaser's idle only while its started_idle flag is false; other
 * controller types are only logged.
 */
using UnityEngine;
using UnityEngine.AI;
    
[CreateAssetMenu (menuName = "AI/TileAgent/Action/Waypoint/WC_StartIdleAIAction")]
public class WC_StartIdleAIAction : AI_Action {
    public override  void Act(AI_StateController controller) {
        if (controller is WaypointChaserController) {
            idle(controller as WaypointChaserController);
        } else {
            Debug.Log("!WaypointChaserController controller used with " + controller.name);
        }
    }

    public void idle( WaypointChaserController controller) {
        if (!controller.started_idle) {
            controller.idle();
        }
    }
}
