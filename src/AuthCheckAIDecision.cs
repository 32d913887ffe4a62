/*
 * Decides true once the controller's cloud login check has returned, whatever the answer. Any
 * other controller type gives false.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/AuthCheckAIDecision")]
public class AuthCheckAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {

        if (controller is AuthCheckAIContoller)
        {
            return decision(controller as AuthCheckAIContoller);
        }
        else
        {
            return false;
        }

    }

    private bool decision(AuthCheckAIContoller controller)
    {
        return controller.auth_completed;

    }
}
