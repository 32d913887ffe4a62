/*
 * Decision that reports settings_launched, so it becomes true once the launch action has run and
 * stays true until StartUpAI resets the flag; other controller types give false.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/DirectConnectWifiSettingsLaunchedAIDecision")]
public class DirectConnectWifiSettingsLaunchedAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller as DirectConnectAIController != null)
        {
            return decision(controller as DirectConnectAIController);
        }
        return false;
    }

    private bool decision(DirectConnectAIController controller)
    {
        if(controller.settings_launched)
        {
            return true;
        }
        return false;
    }


}
