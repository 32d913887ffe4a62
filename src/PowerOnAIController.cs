/*
 * Controller for the power-on flow. Each accepted state is stored. PowerOnCompletedState skips
 * create and hands off to the DirectConnect flow through Next and Done. Every other state runs
 * create, which shows its container when base.create succeeds.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;
using System.Collections.Generic;

public class PowerOnAIController : ConnectivityAIStateController
{
    
    public override void update()
    {
        timer += Time.deltaTime;
    }

    public override void StartUpAI(List<UIContainer> containers_)
    {
        base.StartUpAI(containers_);
    }


    protected override void Done()
    {
        base.Done();
    }

    protected override bool create()
    {
        if(base.create())
        {
            current_container.transitionOn(null);
            return true;
        }
        return false;
    }

    protected override void playTransitionSound()
    {
        audioplayer.Play(0);
    }



    public override void TransitionToState(AI_State nextState)
    {
        // A transition to remainState leaves the current state and its screen as they are.
        if (nextState != remainState)
        {
            if (nextState is AIConnectivityState)
            {
                currentState = nextState;

                // The completed state is checked before create, so no screen is built for it.
                if (currentState.name == "PowerOnCompletedState")
                {
                    Next = "DirectConnect";
                    Done();
                }
                else
                {
                    create();
                }
            }
            else
            {
                Debug.LogError("PowerOnAIContoller state ! AIConnectivityState");
            }
        }
    }



}
