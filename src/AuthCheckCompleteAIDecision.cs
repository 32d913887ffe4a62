/*
 * Decides true when the cloud check reported the user as logged in. Any other controller type
 * gives false.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/AuthCheckCompleteAIDecision")]
public class AuthCheckCompleteAIDecision : AI_Decision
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
        return controller.has_auth;

    }
}
