/*
 * Matches the query-failed decision, but for failures where a TrooperNumber is set: it needs
 * failed_cloud_has_robot and a timer above 3 seconds.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Decision/CloudFirmware/CloudFirmwareQueryFailedHasRobotAIDecision")]
public class CloudFirmwareQueryFailedHasRobotAIDecision : AI_Decision
{
	public override bool Decide(AI_StateController controller)
	{    
		if (controller is CloudFirmwareAIController)
		{
			return decision(controller as CloudFirmwareAIController);
		}

		return false;
	}

	bool decision(CloudFirmwareAIController controller)
	{
		return controller.failed_cloud_has_robot && controller.timer > 3.0f;
	}
}
