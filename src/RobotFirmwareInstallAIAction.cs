/*
 * Action that calls install on the firmware controller while its installing flag is false. The
 * action leaves that flag to the controller, so install must set it to stop repeats.
 */
using UnityEngine.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/RobotFirmwareInstallAIAction")]
public class RobotFirmwareInstallAIAction : AI_Action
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
        if (!controller.installing)
        {
            controller.install();
        }

    }
}
