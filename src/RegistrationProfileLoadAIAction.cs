/*
 * Action that starts the profile load once: profile_load_called, set inside registrationload,
 * blocks later calls. StartUpAI does not clear it, so a restarted flow does not reload.
 */
using UnityEngine.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/RegistrationProfileLoadAIAction")]
public class RegistrationProfileLoadAIAction : AI_Action
{
    public override void Act(AI_StateController controller)
    {
        if (controller as RegistrationAIController != null)
        {
            action(controller as RegistrationAIController);
        }
    }

    public void action(RegistrationAIController controller)
    {
        if(!controller.profile_load_called)
        {
            controller.registrationload();
        }
    }
}
