/*
 * Controller for the registration flow, which routes the user from the stored profile and the
 * current addresses. On state entry it tests named states in order, and up to five of them set
 * Next, some also set the shared navigation path, and call Done. Any other state runs create to
 * show its screen. Registration decisions call registrationcheck, which zeroes timer each time.
 * The profile load action calls registrationload, which pauses the AI until ProfileService.Load
 * calls back.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;
using System.Collections.Generic;
using System;

public class RegistrationAIController : ConnectivityAIStateController {
    /// <summary>
    /// checking_registration is reset on start-up; the two profile flags below are not, so after
    /// one load a restarted flow skips loading and treats the profile as loaded.
    /// </summary>
    public bool checking_registration = false;
    public bool profile_was_loaded = false;
    public bool profile_load_called = false;

    public RegistrationAIController():base()
    {

    }

    public override void update()
    {
        timer += Time.deltaTime;
    }

    public override void StartUpAI(List<UIContainer> containers_)
    {
        base.StartUpAI(containers_);
        checking_registration = false;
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
        return false;
    }

    protected override void playTransitionSound()
    {
        audioplayer.Play(0);
    }

    public override void TransitionToState(AI_State nextState)
    {
        if (nextState != remainState)
        {
            if (nextState is AIConnectivityState)
            {
                currentState = nextState;

                if (currentState.name == "RegistrationChangeAccountState")
                {
                    Next = "ConfirmAccount";
                    Done();
                }
                else if (currentState.name == "RegistrationSetupRobotState")
                {
                    // Stored on the shared navigation state so later flows, such as
                    // DirectConnectCheckPathForSetupAIDecision, can branch on it.
                    navigationState.path = ConnectivityNavigationState.Path.SETUP;
                    Next = "SetupRobot";
                    Done();
                }
                else if (currentState.name == "RegistrationHasRobotGotoDirectConnectState")
                {
                    // DIRECT is what DCModeConnectedStateAIDecision tests for to return false.
                    navigationState.path = ConnectivityNavigationState.Path.DIRECT;
                    Next = "DirectConnect";
                    Done();
                }
                else if (currentState.name == "RegistrationHasRobotGotoWifiState")
                {
                    Next = "SearchRobotWifi";
                    Done();
                }
                else if (currentState.name == "RegistrationHasRobotState" && NetworkService.IPAddress == ClientService.local_address)
                {
                    // RegistrationHasRobotState hands off only when the device IP equals the
                    // client's local address; otherwise it falls through to create and shows its
                    // screen.
                    Next = "SearchRobotDC";
                    Done();
                }
                else
                {
                    create();
                }
            }
            else
            {
                Debug.LogError("RegistrationAIContoller state ! AIConnectivityState");
            }
        }
    }

    public override string debug()
    {
        string display = base.debug();
        display += NetworkService.IPAddress + "\n";
        display += "Broadcasting is " + BroadcastService.Active + "\n";
        display += "Server Connection count = " + ServerService.ConnectionCount + "\n";
        display += "Client Connection  = " + ClientService.IsConnected + "\n";
        return display;
    }

    /// <summary>
    /// Zeroes timer on every call, so RegistrationWaitAIDecision counts from the most recent check.
    /// Returns true when a TrooperNumber is stored and false when it is null or empty.
    /// </summary>
    public bool registrationcheck()
    {
        timer = 0;
        return !String.IsNullOrEmpty(ProfileService.TrooperNumber);
    }

    /// <summary>
    /// Marks the load as requested and pauses the AI before calling Load; the callback sets
    /// profile_was_loaded and resumes the AI whatever the result r holds.
    /// </summary>
    public void registrationload()
    {
        profile_load_called = true;
        aiActive = false;
        ProfileService.Load((r) =>
        {
            profile_was_loaded = true;
            aiActive = true;
            
        });

    }
}
