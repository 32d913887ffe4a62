/*
 * Controller for the robot options screen. Choosing direct connect, Wi-Fi connect or robot setup
 * ends this AI, with Next naming the following screen; every other state shows its own UI
 * container.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;

public class RobotOptionsAIController : ConnectivityAIStateController
{
	public override void update() {
		timer += Time.deltaTime;
	}


	public override void StartUpAI(List<UIContainer> containers_) {
		base.StartUpAI(containers_);
	}

	override protected void Done() {
		base.Done ();
	}

	override protected bool create() {

		if (base.create()) {
			current_container.transitionOn();
			return true;
		}
		return false;

	}




	override protected void playTransitionSound() {
		audioplayer.Play(0);
	
	}



	override public void TransitionToState(AI_State nextState) {

		if (nextState != remainState) {
			if (nextState is AIConnectivityState) {
				currentState = nextState;


				// These three states end the AI without calling create, so no container is built
				// for them.
				if (currentState.name == "RobotOptionsDirectConnectState") {
					Next = "DirectConnect";
					Done();
				}
				else if (currentState.name == "RobotOptionsWifiConnectState") {
					Next = "SearchRobotWifi";
					Done();
				}
				else if (currentState.name == "RobotOptionsSetupRobotState") {
					Next = "SetupRobot";
					Done();
				}
				else {
					create();
				}


			}
			else {
				Debug.LogError ("RobotOptionsAIContoller state ! AIConnectivityState");
			}
		}
	}
}
