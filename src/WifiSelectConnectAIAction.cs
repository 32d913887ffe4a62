/*
 * Starts a Wi-Fi connection attempt through the WifiSelect controller, at most once while its
 * connecting flag is set.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/WifiSelect/WifiSelectConnectAIAction")]
public class WifiSelectConnectAIAction : AI_Action {
	public override void Act(AI_StateController controller) {
		if (controller is WifiSelectAIController) {
			action(controller as WifiSelectAIController);
		}
	}

    public void action (WifiSelectAIController controller){
    	// connecting is set before connect(), so calling Act again every frame does not start
    	// another attempt. Nothing here clears the flag.
    	if (!controller.connecting) {
    		controller.connecting = true;
    		controller.connect();
    	}
    }

}
