/*
 * Controller for the direct-connect flow. It stores each accepted state and runs create. On
 * DirectConnectDCModeAState it passes control to the DCModeA flow by setting Next and calling
 * Done. settings_launched is shared with the launch action and the launched decision, and clearing
 * it at start-up lets the settings open once per run of the flow.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;
using System.Collections.Generic;



public class DirectConnectAIController : ConnectivityAIStateController
{
        public Sprite iosHelpA;
        public Sprite iosHelpB;
        public Sprite iosHelpC;

        public bool settings_launched = false;

        public override void update()
        {
            timer += Time.deltaTime;
        }

        public override void StartUpAI(List<UIContainer> containers_)
        {
            base.StartUpAI(containers_);
            settings_launched = false;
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
            if(base.create())
            {
                current_container.transitionOn(null);
                // The step-3 state also calls iosimages after its container is shown.
                if (currentState.name == "DirectConnectStep3State")
                {
                   iosimages();
                }
                return true;
            }

            // Checked only when base.create returned false, so the hand-off state shows no screen
            // before Done.
            if (currentState.name == "DirectConnectDCModeAState")
            {
                Next = "DCModeA";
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
                    Debug.LogError("DirectConnectAIContoller state ! AIConnectivityState");
                }
            }
        }




        private void iosimages()
        {
        }
}
