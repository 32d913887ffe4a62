/*
 * Returns true once the auth-check controller's timer exceeds three seconds and auth is present.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "AI/Connectivity/Decision/AuthCheckWaitAIDecision")]
public class AuthCheckWaitAIDecision : AI_Decision
{
    public AuthCheckWaitAIDecision() { }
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
        // The comparison is strict: at exactly 3.0 this is still false, and the timer is not reset
        // here.
        return (controller.timer > 3.0f && controller.has_auth);
    }
}
