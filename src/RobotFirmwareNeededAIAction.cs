/*
 * Action that walks the cloud module list one entry per Act tick and stops at the first module
 * that needs an update. Example: with three modules where only index 1 needs one, tick 1 moves
 * current_index to 1 and tick 2 sets needed.
 */
using UnityEngine.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/RobotFirmware/RobotFirmwareNeededAIAction")]
public class RobotFirmwareNeededAIAction : AI_Action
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
        // Once current_index reaches the module count nothing changes, and needed keeps its last
        // value.
        if(controller.current_index < controller.cloud.modules.Length)
        {
            if(controller.cloud.modules[controller.current_index].needs_update())
            {
                controller.needed = true;
            }
            else
            {
                controller.current_index++;
            }
        }

    }
}
