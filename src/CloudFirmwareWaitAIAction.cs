/*
 * Starts a wait on a cloud-firmware controller by zeroing its timer once and setting waiting.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "AI/Connectivity/Action/CloudFirmwareWaitAIAction")]
public class CloudFirmwareWaitAIAction : AI_Action
{
    public CloudFirmwareWaitAIAction() { }
    public override void Act(AI_StateController controller)
    {
        if(controller is CloudFirmwareAIController)
        {
            action(controller as CloudFirmwareAIController);
        }
    }

    public void action(CloudFirmwareAIController controller)
    {
        if (!controller.waiting)
        {
            controller.waiting = true;
            // The timer is reset only when the wait begins, so later calls leave it counting until
            // waiting is cleared elsewhere.
            controller.timer = 0.0f;
        }
    }
}
