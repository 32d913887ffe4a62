/*
 * Calls transmit once per attempt; transmit_called blocks repeat sends on later frames until one
 * of the controller's clear methods resets it.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Action/CreateAccountTransmitAIAction")]
public class CreateAccountTransmitAIAction : AI_Action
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
		if (!controller.transmit_called)
		{
			controller.transmit_called = true;
			controller.transmit ();
		}
	}
}
