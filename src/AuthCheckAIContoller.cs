/*
 * State controller for the sign-in check flow. Actions start the cloud login check and the profile
 * load, each guarded by a called flag. Each one pauses the AI until its callback stores the result
 * and resumes it, and decisions then read those flags. Entering a state builds its UI container. A
 * state without a container whose name matches one of four handled names sets Next and finishes
 * through Done. The transition sound depends on the state name.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleRia;


public class AuthCheckAIContoller : ConnectivityAIStateController
{
    public bool has_auth = false;
    public bool has_profile = false;
    public bool profile_called = false;
    public bool auth_called = false;
    public bool auth_completed = false;

    // Use this for initialization
    void Start()
    {

    }

    public override void update()
    {
        timer += Time.deltaTime;
    }

    public override void StartUpAI(List<UIContainer> containers_)
    {
        base.StartUpAI(containers_);
        // Resets the result and guard flags so each new run repeats the checks.
        has_auth = false;
        has_profile = false;
        profile_called = false;
        auth_called = false;
    }

    protected override void playTransitionSound()
    {
      
        // Clip 1 for a found token, clip 2 for a missing one, and clip 0 for any other state.
        if (this.currentState.name == "AuthCheckTokenFound")
        {
            audioplayer.Play(1);
        }
        else
        if (this.currentState.name == "AuthCheckTokenNotFound")
        {
            audioplayer.Play(2);
        }
        else
        {
            audioplayer.Play(0);
        }

    }


    protected override void Done()
    {
        base.Done();

    }

    protected override bool create()
    {
        if (base.create()){

            if (this.currentState.name == "AuthCheckTokenFound")
            {
                // Fills the account email into the container's text before it transitions on.
                current_container.replace("EMAIL", "key3", CloudService.Email);

            }

            current_container.transitionOn();

            return true;

        }
        else if (this.currentState.name == "AuthCheckContinue")
        {
            // These states have no container; each maps to the next flow by name and ends this
            // one.
            Next = "CloudFirmware";
            Done();
        }
        else if (this.currentState.name == "AuthCheckChangeAccountState")
        {
            Next = "ConfirmAccount";
            Done();
        }
        else if (this.currentState.name == "AuthCheckCreateAccount")
        {
            Next = "CreateAccount";
            Done();
        }
        else if (this.currentState.name == "AuthCheckSignin")
        {
            Next = "Signin";
            Done();
        }


        return false;
    }



    public override void TransitionToState(AI_State nextState)
    {


        // Staying in remainState does nothing. A state that is not a connectivity state is logged
        // and ignored.
        if (nextState != remainState)
        {
            if (nextState is AIConnectivityState)
            {
                this.currentState = nextState;
                create();
            }
            else { Debug.LogError("AuthCheckAIContoller state ! AIConnectivityState"); }
        }
    }



    public void cloudcheck()
    {

        // Pauses the AI until the login check answers.
        aiActive = false;


        CloudService.IsLoggedIn((r) =>
        {
            has_auth = r;
            // Marks the check as finished, whatever the result. AuthCheckAIDecision waits on this
            // flag.
            auth_completed=true;
            aiActive = true;
            return;

        });


    }

    public void profile_load()
    {
        aiActive = false;

        ProfileService.Load((loaded) =>
        {

            // has_profile is set true whatever value the load reports.
            has_profile = true;
            aiActive = true;
            return;

        });


    }


}
