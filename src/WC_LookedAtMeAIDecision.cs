/*
 * AI decision that returns the controller's looking_at_me flag, which WaypointChaserLook events
 * keep current; any other controller type logs and returns false.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/TileAgent/Decision/Waypoint/WC_LookedAtMeAIDecision")]
public class WC_LookedAtMeAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller is WaypointChaserController)
        {
            return hasLooked(controller as WaypointChaserController);
        }
        Debug.Log("!WaypointChaserController for this decision!!! " + controller.name);
        return false;
    }

    private bool hasLooked(WaypointChaserController controller)
    {
        return controller.looking_at_me;
    }
}
