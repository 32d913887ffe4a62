/*
 * Three state-machine actions for the direct-connect search: one starts a network broadcast
 * carrying the profile's trooper number, one stops it, and one opens the device Wi-Fi settings
 * once. Each checks the controller type and does nothing if it is not a SearchRobotDCAIController.
 */
using UnityEngine;
using ZalleRia;

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Action/SearchRobotDCBroadcastAction")]
public class SearchRobotDCBroadcastAction : AI_Action
{
	public override void Act (AI_StateController controller)
	{
		if (controller is SearchRobotDCAIController) {
			action (controller as SearchRobotDCAIController);
		}
	}

	public void action(SearchRobotDCAIController controller) {
		// The Broadcasting check means an action run on every tick starts the broadcast only while
		// it is off. The list is cleared first, so the trooper number is the only entry.
		if (!NetworkService.Broadcasting) {
			NetworkService.BroadcastClear ();
			NetworkService.BroadcastAdd (ProfileService.TrooperNumber);
			NetworkService.Broadcast (true);
		}
	}
}

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Action/SearchRobotDCBroadcastOffAIAction")]
public class SearchRobotDCBroadcastOffAIAction : AI_Action
{
	public override void Act (AI_StateController controller)
	{
		if (controller is SearchRobotDCAIController) {
			action (controller as SearchRobotDCAIController);
		}
	}

	public void action(SearchRobotDCAIController controller) {
		if (NetworkService.Broadcasting) {
			NetworkService.BroadcastClear ();
			NetworkService.Broadcast (false);
		}
	}
}

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Action/SearchRobotDCLaunchWifiSettingsAIAction")]
public class SearchRobotDCLaunchWifiSettingsAIAction : AI_Action
{
	public override void Act (AI_StateController controller)
	{
		if (controller is SearchRobotDCAIController) {
			action (controller as SearchRobotDCAIController);
		}
	}

	public void action(SearchRobotDCAIController controller) {
		// settings_launched latches after the first launch. The controller resets it on entering
		// the scan or go-to-settings state, so settings open at most once per visit.
		if (!controller.settings_launched) {
			controller.settings_launched = true;
			NetworkService.LaunchWiFiSettings ();
		}
	}
}
