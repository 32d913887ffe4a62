/*
 * Checks the password when CONTINUE is pressed and accepts more than 5 characters, so 6 passes and
 * 5 fails. A short password shows both warnings, hides CONTINUE, plays WARNING and sets f1 to 1.
 * Typing on to 6 characters reverses this and clears got_continue, so the next press is checked.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Action/CreateAccountValidatePasswordAIAction")]
public class CreateAccountValidatePasswordAIAction : AI_Action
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
		if (!controller.got_continue && controller.callback_receieved && controller.callback_id == "CONTINUE")
		{
			controller.got_continue = true;
			if (!valid(controller.textfield.props.key3))
			{
				controller.current_container.transitionOn ("WARNING_RIGHT");
				controller.current_container.transitionOn ("WARNING_LEFT");
				controller.current_container.transitionOff ("CONTINUE");
				controller.audioplayer.Play((int) SoundEffectName.WARNING);
				controller.textfield.props.f1 = 1.0f;
			}
			else
			{
			    controller.password_is_valid = true;
			}

			// Consuming the callback here stops a later frame from treating the same press as a
			// new one.
			controller.callback_receieved = false;
		}
		else if(controller.got_continue && valid(controller.textfield.props.key3))
		{
			controller.current_container.transitionOff ("WARNING_RIGHT");
			controller.current_container.transitionOff ("WARNING_LEFT");
			controller.current_container.transitionOn ("CONTINUE");
			controller.got_continue = false;
			controller.textfield.props.f1 = 0.0f;
			controller.audioplayer.Play((int) SoundEffectName.MISC);
		}
	}
}
