/*
 * Decision that is true when no TrooperNumber is stored, whether null or empty; it ignores
 * DirectConnected and, like the other registration checks, zeroes the controller timer on every
 * evaluation.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/Registration/RegistrationNotRegisteredAIDecision")]
public class RegistrationNotRegisteredAIDecision : AI_Decision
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
        bool isRegistered = controller.registrationcheck();
        return !isRegistered;
    }
}
