/*
 * Shows CONTINUE while the current field holds any text and hides it when empty. It does this only
 * until CONTINUE is pressed or the email is accepted.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Action/CreateAccountCheckTextLengthAIAction")]
public class CreateAccountCheckTextLengthAIAction : AI_Action
{    
	public override void Act(AI_StateController controller)
	{    
		if (controller is CreateAccountAIController)
		{
			action (controller as CreateAccountAIController);
		}
	}

	public void action(CreateAccountAIController controller)
	{
		if (!controller.email_is_valid && !controller.got_continue)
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
