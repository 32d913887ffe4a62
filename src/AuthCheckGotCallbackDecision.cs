/*
 * Returns true once for each received callback on an auth-check controller, and false for any
 * other controller type.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/AuthCheckGotCallbackDecision")]
public class AuthCheckGotCallbackDecision : AI_Decision
{
    public AuthCheckGotCallbackDecision() {}
    public override bool Decide(AI_StateController controller)
    {
        if (controller is AuthCheckAIContoller)
        {
            return decision(controller as AuthCheckAIContoller);
        }
        return false;
    }
    bool decision(AuthCheckAIContoller controller)
    {
        if (controller.callback_receieved)
        {
            // Clearing the flag here makes each callback produce exactly one true result.
            controller.callback_receieved = false;
            return true;
        }
        return false;
    }
}
