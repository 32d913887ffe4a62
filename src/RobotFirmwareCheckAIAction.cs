/*
 * Action that runs the firmware controller's check once: checking is set before check() is called,
 * so later Act ticks skip it until something clears the flag.
 */
using UnityEngine.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/RobotFirmwareCheckAIAction")]
public class RobotFirmwareCheckAIAction : AI_Action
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
        if (!controller.checking)
        {
            controller.checking = true;
            controller.check();
        }
    }
}
