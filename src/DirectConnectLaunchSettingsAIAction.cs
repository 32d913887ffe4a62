/*
 * Action that opens the Wi-Fi settings once per run of the direct-connect flow: settings_launched
 * is set before the call and only StartUpAI clears it, so later Act ticks do nothing.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/DirectConnectLaunchSettingsAIAction")]
public class DirectConnectLaunchSettingsAIAction : AI_Action
{
    public override void Act(AI_StateController controller)
    {
        if (controller as DirectConnectAIController != null)
        {
            action(controller as DirectConnectAIController);
        }
    }

    public void action(DirectConnectAIController controller)
    {
        if (!controller.settings_launched)
        {
            controller.settings_launched = true;
            NetworkService.LaunchWiFiSettings();
        }
    }
}
