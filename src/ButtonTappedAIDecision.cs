/*
 * Decision that passes when the latest UI callback id equals the configured id_to_check, and
 * consumes that id so one tap drives a single transition.
 */
using UnityEngine;
using ZalleRia;


[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/ButtonTappedAIDecision")]
public class ButtonTappedAIDecision : AI_Decision
{

	public string id_to_check;
	public override bool Decide (AI_StateController controller)
	{
		if (controller is ConnectivityAIStateController) {
			return decision(controller as ConnectivityAIStateController);
		}

		return false;
	}

	private bool decision(ConnectivityAIStateController controller) {
		if (id_to_check == controller.callback_id) {
			Debug.Log ("controller.callback_id = " + controller.callback_id);
			// The id is cleared on a match so the same tap is not seen again on the next
			// evaluation.
			controller.callback_id = string.Empty;
			return true;
			
		}
		return false;
	}
}
