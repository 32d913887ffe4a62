/*
 * Decisions for the direct-connect search, each returning false for controllers other than
 * SearchRobotDCAIController. They compare the device IP with ClientService.local_address, test the
 * controller timer against 3, 30 or 40 seconds, or check for a server connection.
 */
using UnityEngine;
using ZalleRia;

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/SearchRobotDC/SearchRobotDCFailedLastCheckorAPAIDecision")]
public class SearchRobotDCFailedLastCheckorAPAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is SearchRobotDCAIController) {
			return decision(controller as SearchRobotDCAIController);
		}

		return false;
	}

	private bool decision(SearchRobotDCAIController controller) {
		// Passes as soon as the device's address equals local_address, with no timer condition.
		if (ZalleRia.NetworkService.IPAddress == ZalleRia.ClientService.local_address) {
			return true;
		}
		return false;
	}
}
		

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/SearchRobotDCNOAPAIDecision")]
public class SearchRobotDCNOAPAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is SearchRobotDCAIController) {
			return decision(controller as SearchRobotDCAIController);
		}

		return false;
	}

	private bool decision(SearchRobotDCAIController controller) {
		// Needs both a different address and more than 30 seconds; at 31 seconds with a different
		// address it passes, at 29 it does not.
		if ((ZalleRia.NetworkService.IPAddress != ZalleRia.ClientService.local_address)&& (controller.timer > 30.0f)) {
			return true;
		}
		return false;
	}
}
		
[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/SearchRobotDCLaunchedSettingsWaitAIDecision")]
public class SearchRobotDCLaunchedSettingsWaitAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is SearchRobotDCAIController) {
			return decision(controller as SearchRobotDCAIController);
		}
		return false;
	}

	private bool decision(SearchRobotDCAIController controller) {
		return (controller.timer > 3.0f);
	}
}

[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/SearchRobotDCTimeoutAIDecision")]
public class SearchRobotDCTimeoutAIDecision : AI_Decision
{
	public override bool Decide (AI_StateController controller)
	{
		if (controller is SearchRobotDCAIController) {
			return decision(controller as SearchRobotDCAIController);
		}
		return false;
	}

	private bool decision(SearchRobotDCAIController controller) {
		// A flat 40-second limit with no address check. Between 30 and 40 seconds, only the no-AP
		// decision can pass, and only if the address differs.
		return (controller.timer > 40.0f);
	}
}




[CreateAssetMenuAttribute (menuName = "AI/Connectivity/Decision/SearchRobotDCConnectedAIDecision")]
public class SearchRobotDCConnectedAIDecision : AI_Decision {
	public override bool Decide (AI_StateController controller)
	{
		if (controller is SearchRobotDCAIController) {
			return decision(controller as SearchRobotDCAIController);
		}

		return false;
	}

	private bool decision(SearchRobotDCAIController controller) {
		// Any connection on the local server, however many, makes this pass.
		return (ZalleRia.ServerService.ConnectionCount > 0 );
	}
}
