/*
 * Runs the troubleshooting screen, whose states either fill in help text or hand off to another
 * flow. Two decision assets compare a configured button id with callback_id and split on whether
 * navigationState.path is SETUP. When they match, they clear callback_id so that one tap is
 * handled once. TransitionToState always calls create to show the new state's container, then sets
 * Next and calls Done for the goto states. Before a hand-off it may set navigationState.path, or
 * it may open the device's Wi-Fi settings first.
 */
using System.Collections.Generic;
using UnityEngine;

using ZalleRia;

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/Trouble/TroubleButtonTappedSpeakingIsSetupAIDecision")]
public class TroubleButtonTappedSpeakingIsSetupAIDecision : AI_Decision {
	public string id_to_check;

	public override bool Decide(AI_StateController controller) {
		if (controller is ConnectivityAIStateController) {
			return decision(controller as ConnectivityAIStateController);
		}
		return false;
	}

	bool decision(ConnectivityAIStateController controller) {
		// id_to_check is set on the asset. A match fires only when the path is not SETUP. Clearing
		// callback_id stops the same tap from firing another decision.
		if (id_to_check == controller.callback_id && 
			controller.navigationState.path != ConnectivityNavigationState.Path.SETUP) {
			Debug.Log("controller.callback_id = " + controller.callback_id);
			controller.callback_id = string.Empty;
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/Trouble/TroubleButtonTappedSpeakingNotSetupAIDecision")]
public class TroubleButtonTappedSpeakingNotSetupAIDecision : AI_Decision {
	public string id_to_check;

	public override bool Decide(AI_StateController controller) {
		if (controller is ConnectivityAIStateController) {
			return decision(controller as ConnectivityAIStateController);
		}
		return false;
	}

	bool decision(ConnectivityAIStateController controller) {
		// This mirrors the decision above and fires only on the SETUP path, so each button id
		// leads to one of two transitions depending on the path.
		if (id_to_check == controller.callback_id && 
			controller.navigationState.path == ConnectivityNavigationState.Path.SETUP) {
			Debug.Log("controller.callback_id = " + controller.callback_id);
			controller.callback_id = string.Empty;
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/Trouble/TroubleShouldShowOptionsAIDecision")]
public class TroubleShouldShowOptionsAIDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is TroubleAIController) {
			return decision(controller as TroubleAIController);
		}
		return false;
	}

	bool decision(TroubleAIController controller) {
		// The options are hidden only on the SETUP path. Every other path shows them.
		if (controller.navigationState.path == ConnectivityNavigationState.Path.SETUP) {
			return false;
		} 
		return true;
	}
}

public class TroubleAIController : ConnectivityAIStateController {
	
	public override void update() {
		timer += Time.deltaTime;
	}

	public override void StartUpAI(List<UIContainer> containers_) {
		base.StartUpAI(containers_);
	}

	protected override void Done() {
		base.Done();
	}

	protected override bool create() {
		if (base.create()) {

			current_container.transitionOn();

			if (currentState.name == "TroubleTroubleshootConnections" ||
				currentState.name == "TroubleRobotConfirmState") {
				CoreUIBase uibase = current_container.find("TEXT");

				// The trooper number goes into key3, and replace() fills it into the TEXT element.
				uibase.props.key3 = ProfileService.TrooperNumber;

				uibase.replace();
			}

			else if (currentState.name == "TroubleNetworkConfirmState")
			{
				CoreUIBase uibase = current_container.find("TEXT");

				uibase.props.key3 = ProfileService.TrooperNumber;

				uibase.replace();

				// Uses the last stored network name, but falls back to the SSID in navigation
				// state when the stored name is empty.
				if (ProfileService.LastNetwork.Length == 0)
				{
					uibase.replace("[SSID #]",
					navigationState.ssid);
				}
				else
				{
					uibase.replace("[SSID #]",
					ProfileService.LastNetwork);
				}
			}

			return true;
		}
		return false;
	}

	protected override void playTransitionSound() {
		audioplayer.Play(0);
	}

	public override void TransitionToState(AI_State nextState) {
		if (nextState != remainState) {
			if (nextState is AIConnectivityState) { 
				currentState = nextState;
				// create runs before routing, so even the goto states show their container briefly
				// before Done.
				create();
				if (currentState.name == "TroubleConnectAgainState") {
					Next = "SearchRobotWifi";
					Done();
				} else
				if (currentState.name == "TroubleGotoSetupRobotState") {
					Next = "SetupRobot";
					Done();
				} else
				if (currentState.name == "TroubleGotoDirectConnectState") {
					// Both direct-connect states go to "DirectConnect". They differ only in the
					// path they set, WIFI here and DIRECT below, which the next flow can read.
					navigationState.path = ConnectivityNavigationState.Path.WIFI;
					Next = "DirectConnect";
					Done();
				} else
				if (currentState.name == "TroubleGotoDirectConnectForRealState") {
					navigationState.path = ConnectivityNavigationState.Path.DIRECT;
					Next = "DirectConnect";
					Done();
				} else
				if (currentState.name == "TroubleWaitGotoSearchRobot") {
					NetworkService.LaunchWiFiSettings();
					// Opens the device's Wi-Fi settings, then calls gotoSearchRobot after 2
					// seconds through Unity's name-based Invoke. Renaming that method would break
					// this call without any compile error.
					Invoke("gotoSearchRobot", 2);
				} else
				if (currentState.name == "TroubleGotoSearchRobotState") {
					gotoSearchRobot();
				}
			} else {
				Debug.LogError("TroubleAIContoller state ! AIConnectivityState");
			}
		}
	}

	void gotoSearchRobot() {
		Next = "SearchRobotWifi";
		Done();
	}
}
