/*
 * Decisions for the firmware state machine, each returning false for any controller other than
 * RobotFirmwareAIController. Some compare the controller's timer against a threshold and depend on
 * the controller zeroing timer when it enters the preparing and deploy-wait states. The others
 * read flags or the module index set by the controller's network callbacks and transitions.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/RobotFirmwarePrepareWaitAIDecision")]
public class RobotFirmwarePrepareWaitAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is RobotFirmwareAIController) {
			return decision(controller as RobotFirmwareAIController);
		}


		return false;
	}

	private bool decision(RobotFirmwareAIController controller) {
		// True once the controller's timer has run past three seconds since its last reset.
		return (controller.timer > 3.0f);
	}
}



[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/RobotFirmwareWaitForVersionAIDecision")]
public class RobotFirmwareWaitForVersionAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is RobotFirmwareAIController) {
			return decision(controller as RobotFirmwareAIController);
		}


		return false;
	}

	private bool decision(RobotFirmwareAIController controller) {
		// This is set only by the version reply handler in check and cleared in StartUpAI, so it
		// stays false until the robot answers.
		return (controller.got_versions);
	}
}


 

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/RobotFirmware/RobotFirmwareNeededAIDecision")]
public class RobotFirmwareNeededAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is RobotFirmwareAIController) {
			return decision(controller as RobotFirmwareAIController);
		}


		return false;
	}

	private bool decision(RobotFirmwareAIController controller) {
		// TransitionToState clears needed on each entry to RobotFirmwareNeedState.
		return (controller.needed);
	}
}


[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/RobotFirmwareNeedUpdateAIDecision")]
public class RobotFirmwareNeedUpdateAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is RobotFirmwareAIController) {
			return decision(controller as RobotFirmwareAIController);
		}


		return false;
	}

	private bool decision(RobotFirmwareAIController controller) {
		return (controller.cloud.needs_update());
	}
}


[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/RobotFirmware/RobotFirmwareDeployWaitDoneAIDecision")]
public class RobotFirmwareDeployWaitDoneAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is RobotFirmwareAIController) {
			return decision(controller as RobotFirmwareAIController);
		}


		return false;
	}

	private bool decision(RobotFirmwareAIController controller) {
		// Uses the same three-second threshold, counted from the reset made on entering
		// RobotFirmwareDeployWaitState.
		return (controller.timer > 3.0f);
	}
}


 
//Robot Firmware
[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/RobotFirmwareWaitDoneAIDecision")]
public class RobotFirmwareWaitDoneAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is RobotFirmwareAIController) {
			return decision(controller as RobotFirmwareAIController);
		}


		return false;
	}

	private bool decision(RobotFirmwareAIController controller) {
		// A shorter two-second threshold on the same timer.
		return (controller.timer > 2.0f);
	}
}


[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/RobotFirmwareInstallCompletedAAIDecision")]
public class RobotFirmwareInstallCompletedAAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is RobotFirmwareAIController) {
			return decision(controller as RobotFirmwareAIController);
		}


		return false;
	}

	private bool decision(RobotFirmwareAIController controller) {
		// file_done sets this after the robot's file-done or error message, and it is cleared on
		// each entry to RobotFirmwareInstallState.
		return (controller.install_complete);
	}
}




 

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/RobotFirmwareInstallAllCompletedAIDecision")]
public class RobotFirmwareInstallAllCompletedAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is RobotFirmwareAIController) {
			return decision(controller as RobotFirmwareAIController);
		}


		return false;
	}

	private bool decision(RobotFirmwareAIController controller) {
		// current_index advances once per finished module, so with six modules this passes after
		// the sixth file_done. The >= comparison also covers an empty module array.
		return (controller.current_index >= controller.cloud.modules.Length);
	}
}
