/*
 * AI decision that is true once per tap. It reads and clears the tapped flag that OnTouchUp sets,
 * so a single tap cannot satisfy two checks.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/TileAgent/Decision/Waypoint/WC_WaypointTappedAIDecision")]
public class WC_WaypointTappedAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller is WaypointChaserController)
        {
            return hasTapped(controller as WaypointChaserController);
        }
        Debug.Log("!WaypointChaserController for this decision!!! " + controller.name);
        return false;
    }

    private bool hasTapped(WaypointChaserController controller)
    {
        if(controller.tapped)
        {
            controller.tapped = false;
            return true;
        }
        return false;
    }
}
