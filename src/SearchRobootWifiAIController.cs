/*
 * Runs the robot Wi-Fi search screen flow, driven by timers, a server connection count and a
 * saved-networks reply. TransitionToState zeroes the shared timer on each state change, and the
 * four decision assets compare it with fixed thresholds. Reaching the connected state calls
 * get503Networks. That pauses the AI, asks the robot for its saved networks and waits for a type
 * 503 message. When the reply is parsed, the callback sets has503Networks, which lets the
 * connect-wait decision fire. The goto and troubleshoot states set Next and call Done to hand off
 * to another flow.
 */
using System.Collections.Generic;
using UnityEngine;

using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/SearchRobotWifi/SearchRobotWifiTimeoutAIDecision")]
public class SearchRobotWifiTimeoutAIDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SearchRobotWifiAIController) {
			return decision(controller as SearchRobotWifiAIController);
		}
		return false;
	}

	bool decision(SearchRobotWifiAIController controller) {
		// Timeout when more than 24 seconds have passed since the last transition
		// (TransitionToState zeroes timer) and no network is being added. This is the complement
		// of SearchRobotWiiTimeoutAddNetworkAIDecision, so past 24 seconds exactly one of the two
		// returns true.
		if (controller.timer > 24f && !controller.navigationState.adding_network) {
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SearchRobotWifi/SearchRobotWiiTimeoutAddNetworkAIDecision")]
public class SearchRobotWiiTimeoutAddNetworkAIDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SearchRobotWifiAIController) {
			return decision(controller as SearchRobotWifiAIController);
		}
		return false;
	}

	bool decision(SearchRobotWifiAIController controller) {
		// Same 24-second threshold as the plain timeout, but only while adding_network is set, so
		// the add-network path can route to its own state.
		if (controller.timer > 24f && controller.navigationState.adding_network) {
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SearchRobotWifi/SearchRobotWifiConnectedAIDecision")]
public class SearchRobotWifiConnectedAIDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SearchRobotWifiAIController) {
			return decision(controller as SearchRobotWifiAIController);
		}
		return false;
	}

	bool decision(SearchRobotWifiAIController controller) {
		// Reads only the static ServerService connection count and ignores the controller, so any
		// open connection counts as connected.
		if (ServerService.ConnectionCount > 0) {
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SearchRobotWifi/SearchRobotWifiConnectWaitAIDecision")]
public class SearchRobotWifiConnectWaitAIDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{
		if (controller is SearchRobotWifiAIController)
		{
			return decision(controller as SearchRobotWifiAIController);
		}
		return false;
	}

	bool decision(SearchRobotWifiAIController controller)
	{
		// Both conditions are needed. The saved-networks reply must have been parsed, and at least
		// 3 seconds must have passed since entering the state, which gives a short minimum wait
		// even if the reply arrives at once.
		if (controller.has503Networks && controller.timer > 3f)
		{
			return true;
		}
		return false;
	}
}

public class SearchRobotWifiAIController : ConnectivityAIStateController {
	/// <summary>
	/// Set true only at the end of a successful 503 reply. StartUpAI and entry to the connected
	/// state clear it before each new request.
	/// </summary>
	public bool has503Networks;
	/// <summary>
	/// Holds the Receive registration so the callback can cancel itself after its single reply.
	/// </summary>
	ZalleRia.ServerService.Callback cb2;

	public override void update() {
		timer += Time.deltaTime;

	}

	public override void StartUpAI(List<UIContainer> containers_) {
		base.StartUpAI(containers_);
		current_container.transitionOn();
		has503Networks = false;
	}

	protected override void playTransitionSound() {
		audioplayer.Play(0);
	}

	protected override void Done() {
		base.Done();
		// Turns off network broadcasting and clears it after the base hand-off whenever this flow
		// ends.
		NetworkService.Broadcast(false);
		NetworkService.BroadcastClear();
	}

protected override bool create() {
		if (base.create()) {

			current_container.transitionOn();

			// Only the scan state gets the "CONNECTING" element's key3 replaced with the trooper
			// number.
			if (currentState.name == "SearchRobotWifiScanState") {
				current_container.replace("CONNECTING", "key3",
					ProfileService.TrooperNumber);
			}

			return true;
		}
		return false;
	}

	public override void TransitionToState(AI_State nextState) {
		if (nextState != remainState) {
			if (nextState is AIConnectivityState) { 
				currentState = nextState;
				create();
				// Zeroed on every accepted transition, so each state's timeout decisions measure
				// time spent in that state only.
				timer = 0;

				if (currentState.name == "SearchRobotWifiGotoFirmwareCheck") {
					navigationState.adding_network = false;
					ProfileService.DirectConnected = false;
					Next = "RobotFirmware";
					Done();
				}
				else
				if (currentState.name == "SearchRobotWifiConnectedState") {
					timer = 0;
					has503Networks = false;
					get503Networks();
				}
				else
				if (currentState.name == "SearchRobotWifiTroubleshootState") {
					navigationState.adding_network = false;
					Next = "Trouble";
					Done();
				}
				else
				if (currentState.name == "SearchRobotWifiTroubleshootAddNetworkState") {
					navigationState.adding_network = false;
					Next = "DirectConnect";
					Done();
				}
				else
				if (currentState.name == "SearchRobotWifiFailedAddNetworkState") {
					CoreUIBase uibase = current_container.find("TEXT");
					uibase.replace("[SSID #]", navigationState.ssid);
					uibase.replace("[PASS #]", navigationState.password);
				}
			} else {
				Debug.LogError("SearchRobotWifiAIContoller state ! AIConnectivityState");
			}
		}
	}

	public void get503Networks() {
		// Pauses the AI until the robot's reply arrives. Every return path of the callback sets
		// aiActive back to true, so a short or malformed reply does not leave the state machine
		// stalled.
		aiActive = false;
		RobotDeviceCommand.SavedNetworks();
		cb2 = ZalleRia.ServerService.Receive(
			503,
			string.Empty,
			(ServerService.Callback c) =>
			{
				if (c.buffer == null || c.buffer.Length < 6) {
					Debug.LogError("SearchRobotWifiAIController saved networks message too short");
					ZalleRia.ServerService.Cancel(cb2);
					cb2 = null;
					aiActive = true;
					return;
				}

				// The first four bytes hold the total message length, including a 6-byte header;
				// the payload starts at offset 6. For example, rawLen 20 copies 14 payload bytes
				// into a 15-byte buffer.
				uint rawLen = System.BitConverter.ToUInt32(c.buffer, 0);
				// A length under 6 would make len - 6 negative, and a length over the buffer would
				// copy past its end, so both are rejected.
				if (rawLen < 6 || rawLen > (uint)c.buffer.Length) {
					Debug.LogError("SearchRobotWifiAIController saved networks message length out of range");
					ZalleRia.ServerService.Cancel(cb2);
					cb2 = null;
					aiActive = true;
					return;
				}

				int len = (int)rawLen;
				byte[] jsBuffer = new byte[len - 6 + 1];
				System.Array.Copy(c.buffer, 6, jsBuffer, 0, len - 6);
				// The extra last byte is set to zero, so the decoded string ends with a U+0000
				// character when it goes to ParseNetworks.
				jsBuffer[len - 6] = 0;

				string s = System.Text.Encoding.UTF8.GetString(jsBuffer);

				ProfileService.ParseNetworks(s);
				Debug.Log(s);

				ZalleRia.ServerService.Cancel(cb2);
				cb2 = null;

				aiActive = true;
				has503Networks = true;
			}
		);
	}
}
