/*
 * Shows the WifiSelect continue button only while a network is selected in the list box.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/WifiSelect/WifiSelectWasSelectedAIAction")]
public class WifiSelectWasSelectedAIAction : AI_Action {
	
	public override void Act(AI_StateController controller) {
		if (controller is WifiSelectAIController) {
			action(controller as WifiSelectAIController);
		}
	}

    public void action (WifiSelectAIController controller){
    	// A non-empty key2 on the list box counts as a selection. The button is shown or hidden on
    	// every call, so clearing the selection hides it again.
    	if (controller.listbox.props.key2.Length > 0) {
    		controller.continue_button.transitionOn();
    	}
    	else {
    		controller.continue_button.transitionOff();
    	}
    }

}
