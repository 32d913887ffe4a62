using UnityEngine;
using UnityEngine.AI;

/**
 * @summary check the distance from the current waypoint and the agent
 * @depends on WaypointChaserController
 */

[CreateAssetMenu (menuName = "AI/TileAgent/Action/AnimationDoneCheck")]
public class WCAI_CheckDistance : AI_Action {
    public override  void Act(AI_StateController controller) {
        if (controller is WaypointChaserController) {
            CheckDistance(controller as WaypointChaserController);
        } else {
            Debug.Log("Wrong type of controller uesd with " + controller.name);
        }
    }

    public void CheckDistance( WaypointChaserController controller) {
        // Skipped while a path is still being computed, as remainingDistance can read 0 then.
        if (!controller.myAgent.pathPending && controller.myAgent.remainingDistance <= controller.myAgent.stoppingDistance) {
            // grab the next point
            if (controller.RandomIndex) {
                controller.Index = Random.Range(0, controller.waypoints.Count);
            } else {
                // Wraps like the next-waypoint action, e.g. with 3 points index 2 goes to 0.
                controller.Index++;
                if (controller.Index == controller.waypoints.Count) {
                    controller.Index = 0;
                }
            }
            controller.myAgent.destination = controller.waypoints[controller.Index];
            controller.myAgent.isStopped = false;
        }
    }
}
