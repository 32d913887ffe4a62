/*
 * Decides true when the controller's callback_id equals the configured id, then clears the id so a
 * single tap satisfies the check only once. Any other controller type gives false.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Decision/AuthCheckButtonTapDecision")]
public class AuthCheckButtonTapDecision : AI_Decision
{
    public string id_to_check;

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
        if (this.id_to_check == controller.callback_id)
        {
            Debug.Log("controller.callback_id = "+ controller.callback_id);
            // Clearing the id stops this decision from matching the same tap again.
            controller.callback_id = string.Empty;
            return true;
        }
        else
        {
            return false;

        }
    }
}
