/*
 * Returns true once the auth-check controller's timer passes three seconds with no auth present.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/AuthCheckNoTokenWaitDecision")]
public class AuthCheckNoTokenWaitDecision : AI_Decision
{
    public AuthCheckNoTokenWaitDecision() { }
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
        // This pairs with AuthCheckWaitAIDecision: both use the same threshold with opposite
        // has_auth, so after three seconds exactly one is true.
        return (controller.timer > 3.0f && !controller.has_auth);
    }
}
