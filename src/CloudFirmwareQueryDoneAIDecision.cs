/*
 * True once the cloud version reply has been parsed into the module list; false for any controller
 * that is not the firmware controller.
 */
using UnityEngine;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Decision/CloudFirmwareQueryDoneAIDecision")]
public class CloudFirmwareQueryDoneAIDecision : AI_Decision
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
		return controller.got_cloud_version;
	}
}
