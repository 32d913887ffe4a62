/*
 * Decision that fires once ProfileService.Load has called back into registrationload; the
 * controller never clears the flag it reads, so it stays true from then on.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;
[CreateAssetMenu(menuName = "AI/Connectivity/Decision/RegistrationProfileLoadedDecision")]
public class RegistrationProfileLoadedDecision : AI_Decision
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
        return controller.profile_was_loaded;
    }

}
