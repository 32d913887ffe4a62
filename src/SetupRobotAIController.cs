/*
 * Runs the robot setup screen, routing the silent and speaking states to the power-on or
 * direct-connect flows.
 */
using System.Collections.Generic;
using UnityEngine;

using ZalleRia;

public class SetupRobotAIController : ConnectivityAIStateController {


	public override void update() {
		timer += Time.deltaTime;

	}

	public override void StartUpAI(List<UIContainer> containers_) {
		base.StartUpAI(containers_);

	}

	protected override void playTransitionSound() {
		audioplayer.Play(0);
	}

	protected override void Done() {
		base.Done();
	}

	protected override bool create() {
		if (base.create()) {
			current_container.transitionOn();
			return true;
		}
		// This routing runs only when base.create() returns false for the state. In that case the
		// silent or speaking state sets Next and ends the flow instead of showing a container.
		if (currentState.name == "SetupRobotSilentState") {
			Next = "PowerOn";
			Done();
		} else
		if (currentState.name == "SetupRobotSpeakingState") {
			Next = "DirectConnect";
			Done();
		} 
		return false;
	}

	public override void TransitionToState(AI_State nextState) {
		if (nextState != remainState) {
			if (nextState is AIConnectivityState) { 
				currentState = nextState;
				create();
			} else {
				Debug.LogError("SetupRobotAIContoller state ! AIConnectivityState");
			}
		}
	}
}
