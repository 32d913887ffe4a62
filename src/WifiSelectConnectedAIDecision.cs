/*
 * Returns true only when given a WifiSelectAIController whose connected flag is set; any other
 * controller gets false.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/WifiSelect/WifiSelectConnectedAIDecision")]
public class WifiSelectConnectedAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller) {
        if (controller is WifiSelectAIController) {
            return decision(controller as WifiSelectAIController);
        }

        return false;
    }

    bool decision (WifiSelectAIController controller) {
        return controller.connected;
    }
}
