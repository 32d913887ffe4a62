/*
 * Starts the profile load once per run. The controller's profile_called flag makes repeated Act
 * calls do nothing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/AuthProfileLoadAIAction")]
public class AuthProfileLoadAIAction : AI_Action
{

    public override void Act(AI_StateController controller)
    {

        if (controller is AuthCheckAIContoller)
        {
            action(controller as AuthCheckAIContoller);
        }
    }

    public void action(AuthCheckAIContoller controller)
    {
        if (!controller.profile_called)
        {

            controller.profile_called = true;
            controller.profile_load();


        }
    }


}
