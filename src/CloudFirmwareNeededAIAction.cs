/*
 * Checks one cloud module per call to see whether its firmware binary already exists in persistent
 * storage. A present file advances current_index, while a missing one sets needed and keeps the
 * index on that module.
 */
using UnityEngine;
using System.IO;

[CreateAssetMenu(menuName = "AI/Connectivity/Action/CloudFirmwareNeededAIAction")]
public class CloudFirmwareNeededAIAction : AI_Action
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
        // Once current_index reaches modules.Length the action does nothing, so an empty list
        // never sets needed.
        if (controller.current_index < controller.cloud.modules.Length)
        {
            // The name is prefix, then version, then .bin; for example, prefix fw_ and version 12
            // give fw_12.bin.
            string file = Application.persistentDataPath + "/" + controller.cloud.modules[controller.current_index].prefix + controller.cloud.modules[controller.current_index].version + ".bin";
            if (File.Exists(file))
            {
                controller.current_index++;
            }
            else
            {
                controller.needed = true;
            }
        }
    }
}
