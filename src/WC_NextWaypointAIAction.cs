/*
 * AI action that sends a waypoint chaser's NavMesh agent to its next waypoint and starts the walk
 * animation, only while wonder_point_selected is false, then sets it.
 */
using UnityEngine;
using UnityEngine.AI;
    
[CreateAssetMenu (menuName = "AI/TileAgent/Action/Waypoint/WC_NextWaypointAIAction")]
public class WC_NextWaypointAIAction : AI_Action {
    public override  void Act(AI_StateController controller) {
        if (controller is WaypointChaserController) {
            next(controller as WaypointChaserController);
        } else {
            Debug.Log("!WaypointChaserController controller used with " + controller.name);
        }
    }

    public void next( WaypointChaserController controller) {
        if (!controller.wonder_point_selected) {
            if (controller.RandomIndex) {
                // The int Random.Range excludes its upper bound, so the index stays in 0..Count-1;
                // a random pick may repeat the current waypoint.
                controller.Index = Random.Range(0, controller.waypoints.Count);
            } else {
                controller.Index++;
                // Sequential mode wraps: with 3 waypoints, index 2 advances to 3 and resets to 0.
                if (controller.Index == controller.waypoints.Count) {
                    controller.Index = 0;
                }
            }

            controller.myAgent.destination = controller.waypoints[controller.Index];
            controller.myAgent.isStopped = false;
            controller.wonder_point_selected = true;
            controller.MyAnimator.SetFloat("speed", 1);
        }
    }
}
