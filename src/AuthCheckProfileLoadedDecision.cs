/*
 * Returns true while the auth-check controller has a profile loaded, and false for any other
 * controller type.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "AI/Connectivity/Decision/AuthCheckProfileLoadedDecision")]
public class AuthCheckProfileLoadedDecision : AI_Decision
{
    public AuthCheckProfileLoadedDecision() { }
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
        // Nothing is cleared here, so the result stays true on every evaluation while has_profile
        // remains set.
        return controller.has_profile;
    }
}
