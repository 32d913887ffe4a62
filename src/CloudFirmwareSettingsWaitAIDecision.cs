/*
 * Fires once the firmware timer passes 2 seconds; entering CloudFirmwareSettingsWaitState restarts
 * that timer when it opens the Wi-Fi settings.
 */
using UnityEngine;
using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Decision/CloudFirmware/CloudFirmwareWaitDoneAIDecision")]
public class CloudFirmwareSettingsWaitAIDecision : AI_Decision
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
		return controller.timer > 2.0f;
	}
}
