/*
 * Decision that mirrors settings_launched, so it turns true once the launch action has opened the
 * Wi-Fi settings and stays true until start-up or a relaunch state clears the flag.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DCModeAWifiSettingsLaunchedAIDecision")]
public class DCModeAWifiSettingsLaunchedAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller as DCModeAAIController != null)
        {
            return decision(controller as DCModeAAIController);
        }
        return false;
    }

    private bool decision(DCModeAAIController controller)
    {
        if(controller.settings_launched)
        {
            return true;
        }
        return false;
    }


}
