/*
 * Starts a client connection for a DCModeAAIController and mirrors its progress in the
 * controller's connecting and connected flags.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/DCModeAClientConnectAIAction")]
public class DCModeAClientConnectAIAction : AI_Action
{
	public override void Act(AI_StateController controller)
	{
		if (controller is DCModeAAIController)
			action (controller as DCModeAAIController);
	}
		
	public void action(DCModeAAIController controller)
	{
		// first see if client is already connected
		if (ZalleRia.ClientService.IsConnected == true)
		{
			controller.connecting = false;
			controller.connected = true;
			return;
		}
		
		// if not connected check connectivity
		if ((controller.connected == false) && (controller.connecting == false))
		{
			// connecting is set before Connect is called, so Act calls made while the request is
			// pending don't start a second attempt.
			controller.connecting = true;
			ZalleRia.ClientService.Connect(r => {
                // The callback clears connecting whatever the outcome, which lets a failed attempt
                // be retried on a later Act.
                controller.connecting= false;
				if (r == true)
				{
					controller.connected = true;
				}
				else
				{
					controller.connected = false;
				}
            });
		}
	}
}
