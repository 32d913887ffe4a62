/*
 * AI decision that is true once Timer strictly exceeds the duration rolled for the current state;
 * with a 3.2 s duration it first fires on the frame Timer passes 3.2.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/TileAgent/Decision/Waypoint/WC_WaypointTimeoutAIDecision")]
public class WC_WaypointTimeoutAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller is WaypointChaserController)
        {
            return timeout(controller as WaypointChaserController);
        }
        Debug.Log("!WaypointChaserController for this decision!!! " + controller.name);
        return false;
    }

    private bool timeout(WaypointChaserController controller)
    {
        return controller.Timer > controller.setTimeBetweenActions;  
    }
}
