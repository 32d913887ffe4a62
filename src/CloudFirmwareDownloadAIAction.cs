/*
 * Calls the cloud-firmware controller's download only while its downloading flag is false, and
 * ignores other controller types.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/CloudFirmwareDownloadAIAction")]
public class CloudFirmwareDownloadAIAction : AI_Action
{

    public override void Act(AI_StateController controller)
    {
        if(controller is CloudFirmwareAIController)
        {
            action(controller as CloudFirmwareAIController);
        }
    }

    public void action(CloudFirmwareAIController controller)
    {
        // This action never sets downloading itself, so the guard depends on other code raising
        // it.
        if (!controller.downloading)
        {
            controller.download();
        }
    }
}
