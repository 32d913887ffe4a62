/*
 * Runs sign-in as a state machine with email, password, reset-password and transmit states. The
 * action and decision assets work only on SigninAIController and share its public flags. The
 * validate actions turn a CONTINUE tap into email_is_valid or password_is_valid, or show warnings.
 * The done decisions then consume those flags and clear the state. The reset and transmit actions
 * start one cloud request each, guarded by flags that the request callbacks set when they finish.
 * TransitionToState zeroes timer, and the password actions ignore input for the first second.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

using ZalleRia;

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/SigninValidateEmailAIAction")]
public class SigninValidateEmailAIAction : AI_Action {
	/// <summary>
	/// Set by DomainMapper while Regex.Replace runs it, and cleared at the start of each valid
	/// call, so one IDN failure fails only that check.
	/// </summary>
	bool invalid = false;

	public override void Act(AI_StateController controller) {
		if (controller is SigninAIController) {
			action(controller as SigninAIController);
		}
	}

	/// <summary>
	/// Turns the domain part into its ASCII (Punycode) form with IdnMapping and keeps the '@' from
	/// group 1. A domain that IdnMapping rejects sets invalid instead of throwing.
	/// </summary>
	string DomainMapper(Match match) {
		var idn = new System.Globalization.IdnMapping();
		string domainName = match.Groups[2].Value;
		try {
			domainName = idn.GetAscii(domainName);
		} catch (System.ArgumentException) {
			invalid = true;
		}
		return match.Groups[1].Value + domainName;
	}

	bool valid(string s) {
		invalid = false;
		if (string.IsNullOrEmpty(s))
			return false;

		s = Regex.Replace(s, @"(@)(.+)$", this.DomainMapper, 
			RegexOptions.None);
		if (invalid) {
			return false;
		}

		// The local part is either a quoted string or starts and ends with a letter or digit, with
		// no two dots in a row. The domain is either a bracketed IPv4 literal or dotted labels
		// ending in a 2 to 24 character top-level label. Case is ignored.
		return Regex.IsMatch(
			s,
			@"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", 
			RegexOptions.IgnoreCase
		);
	}

	public void action (SigninAIController controller){
		// got_continue latches the first CONTINUE tap, so a failed check shows its warnings only
		// once. After that, only the recovery branch below can clear the warnings.
		if (!controller.got_continue && 
			controller.callback_receieved && 
			controller.callback_id == "CONTINUE") {
			//Called when we press the continue button or hit enter
			controller.got_continue = true;
			// On failure it shows both warnings, hides CONTINUE, plays sound 2 and sets the text
			// field's f1 to 1. On success it only raises email_is_valid for
			// SigninEmailDoneDecision.
			if (!valid(controller.textfield.props.key3)) {
				controller.current_container.transitionOn("WARNING_RIGHT");
				controller.current_container.transitionOn("WARNING_LEFT");
				controller.current_container.transitionOff("CONTINUE");
				controller.audioplayer.Play(2);
				controller.textfield.props.f1 = 1;
			}
			else {
				controller.email_is_valid = true;
			}
			// Consumes the tap so the same callback is not handled again next frame.
			controller.callback_receieved = false;
		} else 
		if (controller.got_continue && 
			valid(controller.textfield.props.key3)) {
			//Called when our email check returns false and then we 
			//fix it soe that it's valid and we don't tell the user 
			//they have an error
			controller.current_container.transitionOff("WARNING_RIGHT");
			controller.current_container.transitionOff("WARNING_LEFT");
			controller.current_container.transitionOn("CONTINUE");
			controller.got_continue = false;
			controller.textfield.props.f1 = 0;
			controller.audioplayer.Play(1);
		}
	}

}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/SigninValidatePasswordAIAction")]
public class SigninValidatePasswordAIAction : AI_Action {

	public override void Act(AI_StateController controller) {
		if (controller is SigninAIController) {
			action(controller as SigninAIController);
		}
	}

	bool valid(string s) {
		// Needs at least 6 characters: "abcde" fails and "abcdef" passes.
		return s.Length > 5;
	}

	public void action(SigninAIController controller) {
		// Ignores input for the first second after entering the state, because TransitionToState
		// zeroes timer.
		if (controller.timer < 1) {
			return;
		}

		if (!controller.got_continue && 
			controller.callback_receieved && 
			controller.callback_id == "CONTINUE") {
			//Called when we press the continue button or hit enter
			controller.got_continue = true;
			if (!valid(controller.textfield.props.key3)) {
				controller.current_container.transitionOn("WARNING_RIGHT");
				controller.current_container.transitionOn("WARNING_LEFT");
				controller.current_container.transitionOff("CONTINUE");
				controller.audioplayer.Play(2);
				controller.textfield.props.f1 = 1;
			}
			else {
				// SigninPasswordDoneDecision reads this flag and then clears the sign-in state.
				controller.password_is_valid = true;
			}
			controller.callback_receieved = false;
		} else 
		if (controller.got_continue && 
			valid(controller.textfield.props.key3)) {
			//Called when our password check returns false and then we 
			//fix it soe that it's valid and we don't tell the user 
			//they have an error
			controller.current_container.transitionOff("WARNING_RIGHT");
			controller.current_container.transitionOff("WARNING_LEFT");
			controller.current_container.transitionOn("CONTINUE");
			controller.got_continue = false;
			controller.textfield.props.f1 = 0;
			controller.audioplayer.Play(1);
		}
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/SigninCheckTextLengthAIAction")]
public class SigninCheckTextLengthAIAction : AI_Action {

	public override void Act(AI_StateController controller) {
		if (controller is SigninAIController) {
			action(controller as SigninAIController);
		}
	}

	public void action(SigninAIController controller) {
		// The CONTINUE button follows whether the field is empty only before a continue tap and
		// before validation succeeds. Once a tap has failed, the validate action's warning and
		// recovery branches control the button.
		if (!controller.email_is_valid && !controller.got_continue) {
			if(controller.textfield.props.key3.Length > 0){
				controller.current_container.transitionOn("CONTINUE");
			}
			else{
				controller.current_container.transitionOff("CONTINUE");
			}
		}

	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/SigninCheckPasswordLengthAIAction")]
public class SigninCheckPasswordLengthAIAction : AI_Action {

	public override void Act(AI_StateController controller) {
		if (controller is SigninAIController) {
			action(controller as SigninAIController);
		}
	}

	bool valid(string s) {
		return s.Length > 5;
	}

	public void action(SigninAIController controller) {
		if (controller.timer < 1) {
			return;
		}

		// An empty field shows RESET_PASSWORD in place of CONTINUE. Typing any character swaps
		// them.
		if (!controller.password_is_valid && !controller.got_continue) {
			if (controller.textfield.props.key3.Length > 0) {
				controller.current_container.transitionOn("CONTINUE");
				controller.current_container.transitionOff("RESET_PASSWORD");
			}
			else {
				controller.current_container.transitionOff("CONTINUE");
				controller.current_container.transitionOn("RESET_PASSWORD");
			}
		}
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/SigninResetPasswordAIAction")]
public class SigninResetPasswordAIAction : AI_Action {

	public override void Act(AI_StateController controller) {
		if (controller is SigninAIController) {
			action(controller as SigninAIController);
		}
	}

	public void action(SigninAIController controller) {
		// Both flags block a second request. sendReset also sets reset_sending, and its callback
		// sets reset_sent, so each entry to the reset state sends at most one email.
		if (!controller.reset_sent && !controller.reset_sending) {
			controller.reset_sending = true;
			controller.sendReset();
		}
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Action/SignInTransmitAIAction")]
public class SignInTransmitAIAction : AI_Action {

	public override void Act(AI_StateController controller) {
		if (controller is SigninAIController) {
			action(controller as SigninAIController);
		}
	}

	public void action(SigninAIController controller) {
		// Latched until clearTransmitState, so the login request is sent once per visit to the
		// transmit state.
		if (!controller.transmit_called) {
			controller.transmit_called = true;
			controller.transmit();
		}
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SigninEmailCancelDecision")]
public class SigninEmailCancelDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SigninAIController) {
			return decision(controller as SigninAIController);
		}
		return false;
	}

	bool decision(SigninAIController controller) {
		// A CANCEL tap resets the email and validation flags before the state machine leaves the
		// email state.
		if (controller.callback_receieved && 
			controller.callback_id == "CANCEL") {

			controller.clearEmailState();
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SigninEmailDoneDecision")]
public class SigninEmailDoneDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SigninAIController) {
			return decision(controller as SigninAIController);
		}
		return false;
	}

	bool decision(SigninAIController controller) {
		
		// Clearing here also drops email_is_valid, so re-entering the email state starts over.
		if(controller.email_is_valid){
			controller.clearEmailState();
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SigninPasswordCancelDecision")]
public class SigninPasswordCancelDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SigninAIController) {
			return decision(controller as SigninAIController);
		}
		return false;
	}

	bool decision(SigninAIController controller) {
		if (controller.callback_receieved && 
			controller.callback_id == "CANCEL") {

			controller.clearPasswordState();
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SigninPasswordDoneDecision")]
public class SigninPasswordDoneDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SigninAIController) {
			return decision(controller as SigninAIController);
		}
		return false;
	}

	bool decision(SigninAIController controller) {
		if (controller.password_is_valid) {

			controller.clearPasswordState();
			return true;
		}
		return false;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SigninResetPasswordSentAIDecision")]
public class SigninResetPasswordSentAIDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SigninAIController) {
			return decision(controller as SigninAIController);
		}
		return false;
	}

	bool decision(SigninAIController controller) {
		// Shows CONTINUE as a side effect each time it is checked after the reset email is sent.
		if (controller.reset_sent) {
			controller.current_container.transitionOn("CONTINUE");
		}
		return controller.reset_sent;
	}
}

[CreateAssetMenuAttribute(menuName = "AI/Connectivity/Decision/SigninTransmitDoneDecision")]
public class SigninTransmitDoneDecision : AI_Decision {
	public override bool Decide(AI_StateController controller) {
		if (controller is SigninAIController) {
			return decision(controller as SigninAIController);
		}
		return false;
	}

	bool decision(SigninAIController controller) {
		// transmit_done is set by the Login callback whether or not login succeeded, so this fires
		// on both outcomes.
		if (controller.transmit_done) {

			controller.clearTransmitState();
			return true;
		}
		return false;
	}
}

public class SigninAIController : ConnectivityAIStateController {

	/// <summary>
	/// These flags are shared with the sign-in action and decision assets. StartUpAI resets all
	/// seven.
	/// </summary>
	public bool got_continue = false;
	public bool email_is_valid = false;
	public bool password_is_valid = false;
	public bool transmit_called = false;
	public bool transmit_done = false;
	public bool reset_sending = false;
	public bool reset_sent = false;
	static System.Action<bool> wu = null;

	void Start() {
	}

	public override void update() {
		timer += Time.deltaTime;
	}

	public override void StartUpAI(List< UIContainer > containers_) {
		base.StartUpAI(containers_);
	
		got_continue = false;
		email_is_valid = false;
		password_is_valid = false;
		transmit_called = false;
		transmit_done = false;
		reset_sending = false;
		reset_sent = false;
	}

	/// <summary>
	/// Clears the tap and validation and transmit flags but leaves reset_sending and reset_sent
	/// unchanged. clearPasswordState below does the same.
	/// </summary>
	public void clearEmailState() {
		callback_id = string.Empty;
		callback_receieved = false;
		got_continue = false;
		email_is_valid = false;
		password_is_valid = false;
		transmit_called = false;
		transmit_done = false;
	}

	public void clearPasswordState() {
		callback_id = string.Empty;
		callback_receieved = false;
		got_continue = false;
		email_is_valid = false;
		password_is_valid = false;
		transmit_called = false;
		transmit_done = false;
	}

	public void clearTransmitState() {
		transmit_called = false;
		transmit_done = false;
	}

	protected override void Done() {
		base.Done();
		// Next is set after base.Done() has run, and always points to "AuthCheck" for both the
		// done and cancel endings.
		Next = "AuthCheck";
	}

	protected override void playTransitionSound() {
		audioplayer.Play(0);
	}

	protected override bool create() {
		if (base.create()) {
			if (currentState.name == "SigninEmailAIState") {
				callback_id = string.Empty;
				callback_receieved = false;
				current_container.transitionOn("CANCEL");
				current_container.transitionOn("EMAIL");
				// textfield is the field the validate and length actions read key3 from, so it
				// must be reassigned for each input state.
				textfield = current_container.find("EMAIL");
			} 
			else 
			if (currentState.name == "SigninPasswordAIState") {
				password_is_valid = false;
				callback_id = string.Empty;
				callback_receieved = false;
				got_continue = false;
				current_container.transitionOn("RESET_PASSWORD");
				current_container.transitionOn("CANCEL");
				current_container.transitionOn("PASSWORD");
				current_container.transitionOff("CONTINUE");
				textfield = current_container.find("PASSWORD");
				// The password field is emptied on every entry, so a returning user retypes it.
				// The email field keeps its text.
				textfield.props.key3 = string.Empty;
			}
			else 
			if (currentState.name == "SigninResetPasswordState") {
				password_is_valid = false;
				callback_id = string.Empty;
				callback_receieved = false;
				// Reads the email typed in the SigninEmail container and copies it into this
				// screen's TEXT, which replace() then fills in.
				CoreUIBase emailfield = find("SigninEmail", "EMAIL");
				CoreUIBase uionbase = current_container.find("TEXT");

				uionbase.props.key3 = emailfield.props.key3;
				uionbase.replace();

				current_container.transitionOn("TEXT");
				reset_sending = false;
				reset_sent = false;
			}
			else
			if (currentState.name == "SigninTransmitState") {
				current_container.transitionOn();
			}
			return true;
		}
		return false;
	}

	public override void TransitionToState(AI_State nextState)
	{
		if (nextState != remainState)
		{
			if (nextState is AIConnectivityState) { 
				// Checks the outgoing state before the switch: CONTINUE is hidden when leaving the
				// password screen.
				if (currentState.name == "SigninPasswordAIState") {
					current_container.transitionOff("CONTINUE");
				}
				currentState = nextState;

				// The done and cancel states end the controller through Done. All other states
				// build their screen with create.
				if (currentState.name == "SigninDoneAIState"  ||
					currentState.name == "SigninCancelAIState")
				{
					Done();
				} else
				{
					create();
				}
				// Zeroed after either path, so the timers used by the password actions restart on
				// each state.
				timer = 0;
			} else {
				Debug.LogError("SignInAIContoller state ! AIConnectivityState");
			}
		}
	}

	public void sendReset() {

		CoreUIBase emailfield = find("SigninEmail", "EMAIL");

		string email = emailfield.props.key3;

		// Pauses the AI until the cloud callback runs. The callback marks the reset as sent
		// whatever the result r is.
		aiActive = false;
		reset_sending = true;

		CloudService.SendPasswordResetEmail(email, (bool r) => {
			reset_sending = false;
			reset_sent = true;
			aiActive = true;
		});
	}
	public void transmit() {

		CoreUIBase emailfield = find("SigninEmail", "EMAIL");

		string email = emailfield.props.key3;

		emailfield = find("SigninPassword", "PASSWORD");
		string password = emailfield.props.key3;

		Debug.Log("transmit " + email);

		aiActive = false;

		// Login is called right after LogOut without waiting for the logout callback. Only the
		// Login callback resumes the AI and sets transmit_done.
		CloudService.LogOut((bool r) => {});
		CloudService.Login(email, password, (bool r) => {
			aiActive = true;
			transmit_done = true;

			if(r)
				Debug.Log("login success");
			else
				Debug.Log("login failed");
				
		});
	}
}
