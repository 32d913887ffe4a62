/*
 * Broadcast on and off actions for the Wi-Fi robot search. They do the same work as the
 * direct-connect pair but accept only a SearchRobotWifiAIController and ignore any other
 * controller.
 */
using UnityEngine;
using ZalleRia;

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Action/SearchRobotWifi/SearchRobotWifiBroadcastAIAction")]
public class SearchRobotWifiBroadcastAIAction : AI_Action
{
    public override void Act(AI_StateController controller)
    {
        if (controller is SearchRobotWifiAIController)
        {
            action(controller as SearchRobotWifiAIController);
        }
    }

    public void action(SearchRobotWifiAIController controller)
    {
        // Checked first so repeated ticks start broadcasting only while it is off, each time with
        // the trooper number as the only entry.
        if (!NetworkService.Broadcasting)
        {
            NetworkService.BroadcastClear();
            NetworkService.BroadcastAdd(ProfileService.TrooperNumber);
            NetworkService.Broadcast(true);
        }
    }
}

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Action/SearchRobotWifi/SearchRobotWifiBroadcastOffAIAction")]
public class SearchRobotWifiBroadcastOffAIAction : AI_Action
{
    public override void Act(AI_StateController controller)
    {
        if (controller is SearchRobotWifiAIController)
        {
            action(controller as SearchRobotWifiAIController);
        }
    }

    public void action(SearchRobotWifiAIController controller)
    {
        // Does nothing when not broadcasting; otherwise it empties the broadcast list before
        // stopping.
        if (NetworkService.Broadcasting)
        {
            NetworkService.BroadcastClear();
            NetworkService.Broadcast(false);
        }
    }
}
