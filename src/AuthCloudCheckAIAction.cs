/*
 * Starts the cloud login check once per run. The controller's auth_called flag makes repeated Act
 * calls do nothing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/AuthCloudCheckAIAction")]
public class AuthCloudCheckAIAction : AI_Action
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
        if (!controller.auth_called)
        {

            controller.auth_called = true;
            controller.cloudcheck();


        }
    }


}
