/*
 * Action that sends the controller's done message on each Act tick until the controller sets
 * done_sent; this action never sets the flag itself.
 */
using UnityEngine.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/RobotFirmware/RobotFirmwareFinalizeAIAction")]
public class RobotFirmwareFinalizeAIAction : AI_Action
{
    public override void Act(AI_StateController controller)
    {
        if (controller as RobotFirmwareAIController != null)
        {
            action(controller as RobotFirmwareAIController);
        }
    }

    public void action(RobotFirmwareAIController controller)
    {
        if(!controller.done_sent)
        {
            controller.sendDone();
        }

    }
}
