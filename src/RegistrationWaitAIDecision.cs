/*
 * Decision that is true after more than three seconds on the controller timer; registrationcheck
 * zeroes that timer, so the wait counts from the latest registration check.
 */
using UnityEngine.UI;
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/RegistrationWaitAIDecision")]
public class RegistrationWaitAIDecision : AI_Decision
{
    public override bool Decide(AI_StateController controller)
    {
        if (controller as RegistrationAIController != null)
        {
            return decision(controller as RegistrationAIController);
        }
        return false;
    }

    private bool decision(RegistrationAIController controller)
    {
        return controller.timer > 3.0f;
    }
}
