/*
 * Controller for a short flow that shows screens and then hands off. Each accepted state is stored
 * and create runs. When base.create returns false and the state is DCSGotoDirectConnectState, it
 * sets Next to DirectConnect and calls Done. timer advances each frame, and this controller never
 * resets it.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;
using System.Collections.Generic;

public class DCSAIController : ConnectivityAIStateController
{
    
    public override void update()
    {
        timer += Time.deltaTime;
    }

    public override void StartUpAI(List<UIContainer> containers_)
    {
        base.StartUpAI(containers_);
    }




    protected override void playTransitionSound()
    {
        audioplayer.Play(0);
    }

    protected override void Done()
    {
        base.Done();
    }

    protected override bool create()
    {
        if (base.create())
        {
            current_container.transitionOn(null);
            return true;
        }

        // Reached only when base.create returned false, so the hand-off state shows no screen of
        // its own.
        if (currentState.name == "DCSGotoDirectConnectState")
        {
            Next = "DirectConnect";
            Done();
        }
        return false;
    }




    public override void TransitionToState(AI_State nextState)
    {
        if (nextState != remainState)
        {
            if (nextState is AIConnectivityState)
            {
                currentState = nextState;
                create();
            }
            else
            {
                Debug.LogError("DCSAIContoller state ! AIConnectivityState");
            }
        }
    }




}
