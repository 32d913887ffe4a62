/*
 * Decision that fires when the controller's callback_id matches this asset's id_to_check, then
 * clears callback_id to an empty string so that one tap is consumed by one decision.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;
[CreateAssetMenu(menuName = "AI/Connectivity/Decision/RegistrationButtonTapDecision")]
public class RegistrationButtonTapDecision : AI_Decision
{
    /// <summary>
    /// Set per asset in the inspector and compared by exact string equality.
    /// </summary>
    public string id_to_check;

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
        if (this.id_to_check == controller.callback_id)
        {
            Debug.Log("controller.callback_id = " + controller.callback_id);
            controller.callback_id = string.Empty;

            return true;
        }
        return false;
    }
}
