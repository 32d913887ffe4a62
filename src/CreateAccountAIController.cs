/*
 * Runs account creation as a chain of screens for email, password and confirmation, then sends the
 * new account to CloudService. Action and decision assets share its public flags. Validation
 * actions set got_continue and the per-field valid flags, and decisions clear them when leaving a
 * screen. transmit sets transmit_done plus create_success or create_failed from the service
 * callback. create stores each screen's text field in textfield, and the actions read the typed
 * text from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using ZalleRia;

public class CreateAccountAIController : ConnectivityAIStateController
{
	/// <summary>
	/// got_continue marks that the text was checked after a CONTINUE press; it stays set until the
	/// text becomes valid, so a rejected press is not rechecked every frame.
	/// </summary>
	public bool got_continue;
	public bool email_is_valid;
	public bool password_is_valid;
	public bool transmit_called;
	public bool transmit_done;
	public bool confirm_is_valid;
	public bool create_success;
	public bool create_failed;

	public override void update()
	{
		timer += Time.deltaTime;
	}

	public override void StartUpAI (List<UIContainer> containers_)
	{
		base.StartUpAI (containers_);

		got_continue = false;
		email_is_valid = false;
		password_is_valid = false;
		transmit_called = false;
		transmit_done = false;
		confirm_is_valid = false;
		create_success = false;
		create_failed = false;
	}

	/// <summary>
	/// Clears the last UI callback and every step flag, so the next screen starts unvalidated.
	/// </summary>
	public void clearEmailState()
	{
		callback_id = string.Empty;
		callback_receieved = false;
		got_continue = false;
		email_is_valid = false;
		password_is_valid = false;
		transmit_called = false;
		transmit_done = false;
		confirm_is_valid = false;
	}

	public void clearPasswordState()
	{
		callback_id = string.Empty;
		callback_receieved = false;
		got_continue = false;
		email_is_valid = false;
		password_is_valid = false;
		transmit_called = false;
		transmit_done = false;
		confirm_is_valid = false;
	}

	/// <summary>
	/// Unlike the other two clear methods, this one leaves confirm_is_valid unchanged.
	/// </summary>
	public void clearConfirmState()
	{
		callback_id = string.Empty;
		callback_receieved = false;
		got_continue = false;
		email_is_valid = false;
		password_is_valid = false;
		transmit_called = false;
		transmit_done = false;
	}

	/// <summary>
	/// Resets only the transmit pair, which lets CreateAccountTransmitAIAction send again on its
	/// next run.
	/// </summary>
	public void clearTransmitState()
	{
		transmit_called = false;
		transmit_done = false;
	}

	protected override void Done()
	{
		base.Done ();
	}

	/// <summary>
	/// State names are compared exactly, so CreateAcountFailedState must match the state asset's
	/// name as spelled here.
	/// </summary>
	protected override void playTransitionSound()
	{
		if (this.currentState.name == "CreateAcountFailedState")
		{
			audioplayer.Play((int) SoundEffectName.WARNING);
		}
		else if(this.currentState.name == "CreateAccountDoneAIState")
		{
			audioplayer.Play((int) SoundEffectName.LOGIN);
		}
		else 
		{
			audioplayer.Play((int) SoundEffectName.TRANSITION);
		}
	}

	/// <summary>
	/// Each input screen shows CANCEL and its own field and stores that field in textfield for the
	/// actions.
	/// </summary>
	protected override bool create()
	{
		if (base.create())
		{
			if(this.currentState.name == "CreateAccountEmailAIState")
			{
				current_container.transitionOn ("CANCEL");
				current_container.transitionOn ("EMAIL");
				textfield = current_container.find ("EMAIL");
			}
			else if(this.currentState.name == "CreateAccountPasswordAIState")
			{
				current_container.transitionOn ("CANCEL");
				current_container.transitionOn ("PASSWORD");
				textfield = current_container.find ("PASSWORD");
			}
			else if(this.currentState.name == "CreateAccountConfirmAIState")
			{
				current_container.transitionOn ("CANCEL");
				current_container.transitionOn ("CONFIRM");
				textfield = current_container.find ("CONFIRM");
			}
			else if(this.currentState.name == "CreateAccountTransmitState")
			{
				// Cleared before showing the UI, so results from an earlier attempt are not read
				// by the decisions.
				create_success = false;
				create_failed = false;
				transmit_done = false;
				current_container.transitionOn (null); 
			}
			else if(this.currentState.name == "CreateAcountFailedState")
			{
				current_container.transitionOn (null); 
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// CreateAccountDoneAIState hands off to AuthCheck and CreateAccountGotoConfirmAccount to
	/// ConfirmAccount without building UI; every other accepted state is created.
	/// </summary>
	public override void TransitionToState(AI_State nextState)
	{
		if (nextState != remainState) 
		{
			if (nextState is AIConnectivityState) 
			{
				currentState = nextState;

				if (this.currentState.name == "CreateAccountDoneAIState") 
				{
					Next = "AuthCheck";
					Done ();
				}
				else if (this.currentState.name == "CreateAccountGotoConfirmAccount")
				{
					Next = "ConfirmAccount";
					Done ();
				}
				else 
				{
					create ();
				}
			}
			else 
			{
				Debug.LogError ("CreateAccountAIContoller state ! AIConnectivityState");
			}
		} 
	}

	/// <summary>
	/// Compares the stored text of the PASSWORD element under CreateAccountPassword with the
	/// CONFIRM element under CreateAccountConfirm, exactly and with case.
	/// </summary>
	public bool compare_password()
	{
		CoreUIBase p = find ("CreateAccountPassword", "PASSWORD");
		var p1 = p.props.key3;
		p = find ("CreateAccountConfirm", "CONFIRM");
		var p2 = p.props.key3;

		return (p1 == p2);
	}

	/// <summary>
	/// Sets aiActive to false until CreateUser answers. The callback turns it back on, sets
	/// transmit_done, and sets exactly one of create_success or create_failed.
	/// </summary>
	public void transmit()
	{
		CoreUIBase tf = find ("CreateAccountEmail", "EMAIL");
		string email = tf.props.key3;
		tf = find ("CreateAccountPassword", "PASSWORD");
		string password = tf.props.key3;

		Debug.Log ("transmit " + email);

		aiActive = false;

		// LogOut's result is ignored, and CreateUser starts right away rather than from inside
		// this callback.
		CloudService.LogOut(
			(bool r) => {
			}
		);

		CloudService.CreateUser(email, password,
			(bool r) => {
				aiActive = true;
				transmit_done = true;
				if(r)
				{
					Debug.Log("create success");
					create_success = true;
				}
				else
				{
					Debug.Log("create failed");
					create_failed = true;
				}
			}
		);
	}
}
