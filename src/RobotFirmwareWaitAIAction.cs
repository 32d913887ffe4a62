/*
 * Action that starts a wait: on the first Act it sets waiting and zeroes the controller timer, so
 * timer decisions measure from here; later ticks change nothing until waiting is cleared.
 */
using UnityEngine.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/RobotFirmwareWaitAIAction")]
public class RobotFirmwareWaitAIAction : AI_Action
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
        if(!controller.waiting)
        {
            controller.waiting = true;
            controller.timer = 0;
        }
    }
}
