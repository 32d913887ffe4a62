/*
 * Controller for finding the robot over a direct connection. It shows each state's container,
 * writes the trooper number into the scan screen, and resets the timer and settings latch that the
 * search decisions and actions use. Reaching the ready state marks the profile as
 * direct-connected, stops broadcasting and hands over to RobotFirmware.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using ZalleRia;

public class SearchRobotDCAIController : ConnectivityAIStateController
{
	public bool settings_launched;
	public override void update() {
		timer += Time.deltaTime;
	}


	public override void StartUpAI(List<UIContainer> containers_) {
		base.StartUpAI (containers_);
		settings_launched = false;

	}

	override protected void playTransitionSound() {
		audioplayer.Play(0);

	}

	override protected void Done() {
		base.Done ();
	}

	override protected bool create() {

		if (base.create()) {

			if (currentState.name == "SearchRobotDCScanState") {
				// Fills the CONNECTING element's key3 with the same trooper number the broadcast
				// action sends.
				current_container.replace("CONNECTING","key3",ProfileService.TrooperNumber);
			}
			current_container.transitionOn();
			return true;
		}
		return false;

	}

	override public string debug()
	{
		string msg = base.debug();

		msg += NetworkService.IPAddress + "\n";
		msg += "Broadcasting is " + BroadcastService.Active + "\n";
		msg += "Server Connection count = " + ServerService.ConnectionCount + "\n";
		msg += "Client Connection  = " + ClientService.IsConnected + "\n";
		return msg;
	}


	override public void TransitionToState(AI_State nextState) {

		if (nextState != remainState) {
			if (nextState is AIConnectivityState) {
				currentState = nextState;

				create();

				if ((currentState.name == "SearchRobotDCScanState")||(currentState.name == "SearchRobotDCGotoSettingsState")) {
					// Resetting here lets the settings action launch once per entry, and makes the
					// 3, 30 and 40 second decisions count from this entry.
					settings_launched = false;
					timer = 0.0f;
				}
				else if (currentState.name == "SearchRobotDCReadyState") {
					ProfileService.DirectConnected = true;
					NetworkService.Broadcast(false); 



					Next = "RobotFirmware";
					Done();
				}
				else if (currentState.name == "SearchRobotDCGotoPoweronTroubleState") {
					Next = "PowerOn";
					Done();
				}


			}
			else {
				Debug.LogError ("SearchRobotDCAIContoller state ! AIConnectivityState");
			}
		}
	}
}
