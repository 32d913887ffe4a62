/*
 * Shows CONTINUE while the current text field holds at least one character and hides it when
 * empty. It does this only until CONTINUE is pressed or the password is accepted.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Action/CreateAccountCheckPasswordLengthAIAction")]
public class CreateAccountCheckPasswordLengthAIAction : AI_Action
{    
	public override void Act(AI_StateController controller)
	{    
		if (controller is CreateAccountAIController)
		{
			action (controller as CreateAccountAIController);
		}
	}

	bool valid(string s)
	{
		return s.Length > 5;
	}

	public void action(CreateAccountAIController controller)
	{
		if (!controller.password_is_valid && !controller.got_continue)
		{
			if (controller.textfield.props.key3.Length > 0)
			{
				controller.current_container.transitionOn ("CONTINUE");
			}
			else
			{
				controller.current_container.transitionOff ("CONTINUE");
			}
		}
	}
}
