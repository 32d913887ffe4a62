/*
 * Starts the cloud version check once by calling checkversion, and ignores other controller types.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "AI/Connectivity/Action/CloudFirmwareQueryAIAction")]
public class CloudFirmwareQueryAIAction : AI_Action
{
    public CloudFirmwareQueryAIAction() { }
    public override void Act(AI_StateController controller)
    {
        if(controller is CloudFirmwareAIController)
        {
            action(controller as CloudFirmwareAIController);
        }
    }

    public void action(CloudFirmwareAIController controller)
    {
        if (!controller.checking_cloud_version)
        {
            // The flag is raised before the call, so repeated Act calls do nothing until other
            // code clears checking_cloud_version.
            controller.checking_cloud_version = true;
            controller.checkversion();
        }
    }
}
