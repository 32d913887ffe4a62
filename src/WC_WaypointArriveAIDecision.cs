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
        // Also true before a path is computed, as remainingDistance can read 0 then.
        return controller.myAgent.remainingDistance <= controller.myAgent.stoppingDistance;
    }
}
