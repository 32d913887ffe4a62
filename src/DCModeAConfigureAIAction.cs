/*
 * Action that starts the controller's configure packet chain once; the configuring and configured
 * flags block repeat calls on later Act ticks until a state entry clears them.
 */
using UnityEngine.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/DCModeAConfigureAIAction")]
public class DCModeAConfigureAIAction : AI_Action
{
    public override void Act(AI_StateController controller)
    {
        if (controller as DCModeAAIController != null)
        {
            action(controller as DCModeAAIController);
        }
    }

    public void action(DCModeAAIController controller)
    {
        if(!controller.configuring && !controller.configured)
        {
            controller.configure();
        }
        
    }
}
