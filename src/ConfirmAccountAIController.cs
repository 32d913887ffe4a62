/*
 * Routes a confirm-account screen to sign-in or account creation. When base.create builds UI for
 * the entered state, the screen is shown. When it does not, ConfirmAccountSigninState sets Next to
 * Signin and ConfirmAccountCreateAccountState sets it to CreateAccount, and both finish through
 * Done, so these two states act as exits with no screen of their own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using ZalleRia;

public class ConfirmAccountAIController : ConnectivityAIStateController
{
	public override void update()
	{
		timer += Time.deltaTime;
	}

	public override void StartUpAI (List<UIContainer> containers_)
	{
		base.StartUpAI (containers_);
	}

	protected override void playTransitionSound()
	{
		audioplayer.Play((int) SoundEffectName.TRANSITION);
	}

	protected override void Done()
	{
		base.Done ();
	}

	protected override bool create()
	{
		if (base.create())
		{
			current_container.transitionOn (null);
			return true;
		}

		if(this.currentState.name == "ConfirmAccountSigninState")
		{
			Next = "Signin";
			Done();
		}
		else if(this.currentState.name == "ConfirmAccountCreateAccountState")
		{
			Next = "CreateAccount";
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
				Debug.LogError ("ConfirmAccountAIContoller state ! AIConnectivityState");
			}
		} 
	}
}
