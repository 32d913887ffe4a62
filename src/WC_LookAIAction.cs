/*
 * AI action that halts a waypoint chaser and turns it about the vertical axis only toward the main
 * camera; other controller types are only logged.
 */
using UnityEngine;
using UnityEngine.AI;

[CreateAssetMenu (menuName = "AI/TileAgent/Action/Waypoint/WC_LookAIAction")]
public class WC_LookAIAction : AI_Action {
    public override  void Act(AI_StateController controller) {
        if (controller is WaypointChaserController) {
            look(controller as WaypointChaserController);
        } else {
            Debug.Log("!WaypointChaserController controller used with " + controller.name);
        }
    }

    public void look( WaypointChaserController controller) {
        // Stopping, dust and speed 0 happen once per halt; later calls only rotate.
        if (!controller.myAgent.isStopped) {
            controller.myAgent.isStopped = true;
            controller.stopdust();
            controller.MyAnimator.SetFloat("speed", 0);
        }
        Quaternion q1 = controller.transform.rotation;
        Quaternion q2 = Quaternion.LookRotation((Camera.main.transform.position - controller.transform.position).normalized);
        Vector3 v = q2.eulerAngles;
        Vector3 target = new Vector3(q1.eulerAngles.x, v.y, q1.eulerAngles.z);
        // Each frame covers deltaTime*lookSpeed of the remaining turn, e.g. lookSpeed 5 at 60 fps
        // is about 8%, so the turn slows as it closes in.
        controller.transform.rotation = Quaternion.Lerp(q1, Quaternion.Euler(target), Time.deltaTime * controller.lookSpeed);
    }
}
