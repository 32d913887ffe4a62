/*
 * Decides the firmware flow is finished once current_index has passed the last module, which also
 * holds at once for an empty list; other controllers yield false.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Decision/CloudFirmwareAllDoneAIDecision")]
public class CloudFirmwareAllDoneAIDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{    
		if (controller is CloudFirmwareAIController)
		{
			return decision (controller as CloudFirmwareAIController);
		}

		return false;
	}

	bool decision(CloudFirmwareAIController controller)
	{
		return controller.current_index >= controller.cloud.modules.Length;
	}
}
