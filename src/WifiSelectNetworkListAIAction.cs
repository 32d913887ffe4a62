/*
 * Requests the Wi-Fi network list from the WifiSelect controller once, unless a list has already
 * been received.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/WifiSelect/WifiSelectNetworkListAIAction")]
public class WifiSelectNetworkListAIAction : AI_Action {
	
	public override void Act(AI_StateController controller) {
		if (controller is WifiSelectAIController) {
			action(controller as WifiSelectAIController);
		}
	}

    public void action (WifiSelectAIController controller){
    	// Either flag blocks the request. netlist_requested stops a repeat while a request is
    	// pending, and netlist_received stops one after the list has arrived.
    	if (!controller.netlist_received && !controller.netlist_requested) {
    		controller.netlist_requested = true;
    		controller.requestNetlist();
    	}
    }

}
