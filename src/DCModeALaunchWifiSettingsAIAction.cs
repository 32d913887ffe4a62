/*
 * Action that opens the device Wi-Fi settings at most once per flag cycle: it sets
 * settings_launched before the call, and only start-up or entry into DCModeARelaunchWifiState
 * clears it.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/DCModeALaunchWifiSettingsAIAction")]
public class DCModeALaunchWifiSettingsAIAction : AI_Action
{
    public override void Act(AI_StateController controller)
    {
        if (controller as DCModeAAIController != null)
        {
            action(controller as DCModeAAIController);
        }
    }

    public void action(DCModeAAIController controller)
    {
        if (!controller.settings_launched)
        {
            controller.settings_launched = true;
            NetworkService.LaunchWiFiSettings();
        }
    }
}
