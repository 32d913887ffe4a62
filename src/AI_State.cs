/*
 * AI state held as an asset: each UpdateState runs every action in array order, then evaluates
 * every transition, each of which asks the controller to move to its true or false state.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/State")]
public class AI_State : ScriptableObject
{
    public AI_Action[] actions;
    public AI_Transition[] transitions;
    public Color debugColor = Color.white;

    public void UpdateState(AI_StateController controller)
    {
        DoActions(controller);
        CheckTransitions(controller);
    }

    public void DoActions(AI_StateController controller)
    {
        if (controller != null)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].Act(controller);
            }
        }
    }

    private void CheckTransitions(AI_StateController controller)
    {
        // All transitions are evaluated, even after one has changed the controller's state, so the
        // last one whose target isn't the controller's remainState decides the next state.
        for (int i = 0; i < transitions.Length; i++)
        {
            bool decisionSucceeded = transitions[i].decision.Decide(controller);

            if(decisionSucceeded)
            {
                controller.TransitionToState(transitions[i].trueState);
            } else
            {
                controller.TransitionToState(transitions[i].falseState);
            }
        }
    }
}
