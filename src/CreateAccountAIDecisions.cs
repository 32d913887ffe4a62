/*
 * Six decision assets that a state controller evaluates while creating an account, each reporting
 * whether a step of the email, password or transmit flow has finished or been cancelled. Every
 * Decide returns false for any controller that is not a CreateAccountAIController. Otherwise it
 * tests flags on that controller. When the test passes, it calls the matching clear method before
 * returning true. Evaluating a decision therefore has a side effect on the controller's state.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/CreateAccountEmailCancelAIDecision")]
public class CreateAccountEmailCancelAIDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{
		// A controller of any other type gets false, so the asset never fires on it.
		if (controller is CreateAccountAIController)
			return decision(controller as CreateAccountAIController);
		else
			return false;
	}

	private bool decision(CreateAccountAIController controller)
	{
		// Both conditions are required: a callback_id of "CANCEL" does nothing unless
		// callback_receieved is also set, and the id must match that string exactly.
		if (controller.callback_receieved && (controller.callback_id == "CANCEL"))
		{
			// The email state is cleared inside the decision itself, just before it reports true.
			controller.clearEmailState();
			return true;
		}
		else
			return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/CreateAccountEmailDoneDecision")]
public class CreateAccountEmailDoneDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{
		if (controller is CreateAccountAIController)
			return decision(controller as CreateAccountAIController);
		else
			return false;
	}

	private bool decision(CreateAccountAIController controller)
	{
		// Unlike the cancel decision, this one ignores callbacks and depends only on the
		// email_is_valid flag.
		if (controller.email_is_valid)
		{
			controller.clearEmailState();
			return true;
		}
		else
			return false;
	}
}

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/CreateAccountPasswordCancelDecision")]
public class CreateAccountPasswordCancelDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{
		if (controller is CreateAccountAIController)
			return decision(controller as CreateAccountAIController);
		else
			return false;
	}

	private bool decision(CreateAccountAIController controller)
	{
		// This is the same cancel test as the email step, but it clears the password state
		// instead.
		if (controller.callback_receieved && (controller.callback_id == "CANCEL"))
		{
			controller.clearPasswordState();
			return true;
		}
		else
			return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/CreateAccountPasswordDoneDecision")]
public class CreateAccountPasswordDoneDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{
		if (controller is CreateAccountAIController)
			return decision(controller as CreateAccountAIController);
		else
			return false;
	}

	private bool decision(CreateAccountAIController controller)
	{
		// It passes on password_is_valid alone, with no callback needed.
		if (controller.password_is_valid)
		{
			controller.clearPasswordState();
			return true;
		}
		else
			return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/CreateAccountTransmitDoneDecision")]
public class CreateAccountTransmitDoneDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{
		if (controller is CreateAccountAIController)
			return decision(controller as CreateAccountAIController);
		else
			return false;
	}

	private bool decision(CreateAccountAIController controller)
	{
		// transmit_done alone is not enough. The done and failed decisions share that flag and are
		// told apart by create_success versus create_failed.
		if (controller.transmit_done && controller.create_success)
		{
			controller.clearTransmitState();
			return true;
		}
		else
			return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/CreateAccount/CreateAccountTransmitFailedAIDecision")]
public class CreateAccountTransmitFailedAIDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{
		if (controller is CreateAccountAIController)
			return decision(controller as CreateAccountAIController);
		else
			return false;
	}

	private bool decision(CreateAccountAIController controller)
	{
		// This is the failure branch of the transmit step, and it clears the same transmit state
		// as the success branch.
		if (controller.transmit_done && controller.create_failed)
		{
			controller.clearTransmitState();
			return true;
		}
		else
			return false;
	}
}
