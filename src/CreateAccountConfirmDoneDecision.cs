/*
 * Fires once the confirm action has matched the two passwords. It clears the callback and step
 * flags before returning true.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Decision/CreateAccountConfirmDoneDecision")]
public class CreateAccountConfirmDoneDecision : AI_Decision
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
		if (controller.confirm_is_valid)
		{
			controller.clearConfirmState ();
			return true;
		}

		return false;
	}
}
