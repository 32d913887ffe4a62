/*
 * AI decision that is true once the chaser's NavMesh agent has a computed path and is within its
 * stopping distance of the destination; other controller types give false.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/TileAgent/Decision/Waypoint/WC_WaypointArriveAIDecision")]
public class WC_WaypointArriveAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller is WaypointChaserController)
        {
            return hasArrived(controller as WaypointChaserController);
        }
        Debug.Log("!WaypointChaserController for this decision!!! " + controller.name);
        return false;
    }

    private bool hasArrived(WaypointChaserController controller)
    {
        // False while a path is still being computed, as remainingDistance can read 0 then.
        return !controller.myAgent.pathPending && controller.myAgent.remainingDistance <= controller.myAgent.stoppingDistance;
    }
}
