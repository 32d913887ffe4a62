/*
 * Leaves the confirm screen when the last UI callback was CANCEL. It first calls
 * clearConfirmState, so the next screen starts without a pending callback or stale step flags.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Decision/CreateAccountConfirmCancelDecision")]
public class CreateAccountConfirmCancelDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{    
		if (controller is CreateAccountAIController)
		{
			return decision (controller as CreateAccountAIController);
		}

		return false;
	}

	bool decision(CreateAccountAIController controller)
	{
		if (controller.callback_receieved && controller.callback_id == "CANCEL")
		{
			controller.clearConfirmState ();
			return true;
		}

		return false;
	}
}
