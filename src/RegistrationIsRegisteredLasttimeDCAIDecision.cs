/*
 * Counterpart of the registered decision for when ProfileService.DirectConnected is true. It also
 * needs a stored TrooperNumber and, through registrationcheck, resets the controller timer on each
 * evaluation.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/Registration/RegistrationIsRegisteredLasttimeDCAIDecision")]
public class RegistrationIsRegisteredLasttimeDCAIDecision : AI_Decision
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
        return isRegistered && ProfileService.DirectConnected;
    }
}
