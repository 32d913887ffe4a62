/*
 * AI decision that reports when a named animation has finished on a waypoint chaser, across
 * several calls. The first call that sees Animator layer 0 in that state sets started_playing and
 * returns false. A later call that sees any other state returns true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/TileAgent/Decision/Waypoint/WCAI_AnimationDoneCheck")]
public class WCAI_AnimationDoneCheck : AI_Decision
{
    public string animationName;

    public override bool Decide(AI_StateController controller)
    {
        if (controller is WaypointChaserController)
        {
            return isDoneWithRandomAnimation(controller as WaypointChaserController);
        }
        Debug.Log("Worng controller for this decision!!! " + controller.name);
        return false;
    }

    private bool isDoneWithRandomAnimation(WaypointChaserController controller)
    {
        AnimatorStateInfo info = controller.MyAnimator.GetCurrentAnimatorStateInfo(0);
        // Names other than fire1, fire2, idle and walk hash to 0.
        int hash_ = controller.hash(animationName);
        if (!controller.started_playing && info.shortNameHash == hash_)
        {
            controller.started_playing = true;
            return false;
        }

        if (controller.started_playing && info.shortNameHash != hash_)
        {
            return true;
        }
        return false;
    }
}
