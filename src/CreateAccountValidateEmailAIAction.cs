/*
 * Validates the email typed on the create-account screen when CONTINUE is pressed. On failure it
 * shows warnings and plays a warning sound; on success it sets email_is_valid. After a failure,
 * the warnings clear as soon as the text becomes valid.
 */
using System;
using UnityEngine;
using System.Globalization;
using System.Text.RegularExpressions;

using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Action/CreateAccountValidateEmailAIAction")]
public class CreateAccountValidateEmailAIAction : AI_Action
{    
	public override void Act(AI_StateController controller)
	{    
		if (controller is CreateAccountAIController)
		{
			action (controller as CreateAccountAIController);
		}
	}

	/// <summary>
	/// Set by DomainMapper during Regex.Replace when the domain cannot be converted; valid resets
	/// it before each check.
	/// </summary>
	bool invalid;

	/// <summary>
	/// Match evaluator for the replace in valid: group 1 is the @ and group 2 is everything after
	/// it. An ArgumentException from the conversion marks the address invalid instead of being
	/// thrown.
	/// </summary>
	private string DomainMapper(Match match)
	{
		// Use System.Globalization.IdnMapping class to convert Unicode domain names.
		IdnMapping idn = new IdnMapping();

		// Pull out the domain name.
		string domainName = match.Groups[2].Value;

		try {
			domainName = idn.GetAscii(domainName);
		}
		catch (ArgumentException) {
			invalid = true;
		}

		return match.Groups[1].Value + domainName;
	}

	/// <summary>
	/// Null or empty text fails at once. The domain is converted first because the final pattern
	/// accepts only ASCII letters, digits and listed symbols, so international domains can still
	/// pass.
	/// </summary>
	bool valid(string s)
	{
		invalid = false;
		if (String.IsNullOrEmpty(s))
			return false;

		// Use RegEx to convert the domain part with Punycode.
		s = Regex.Replace(s, @"(@)(.+)$", this.DomainMapper, RegexOptions.None);
		if (invalid)
			return false;

		return Regex.IsMatch(s, @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
	}

	public void action(CreateAccountAIController controller)
	{
		// Only the first frame after a CONTINUE press checks the text; got_continue then keeps the
		// result until the text is valid.
		if (!controller.got_continue && controller.callback_receieved && controller.callback_id == "CONTINUE")
		{
			controller.got_continue = true;
			if (!valid(controller.textfield.props.key3))
			{
				controller.current_container.transitionOn ("WARNING_RIGHT");
				controller.current_container.transitionOn ("WARNING_LEFT");
				controller.current_container.transitionOff ("CONTINUE");
				controller.audioplayer.Play((int) SoundEffectName.WARNING);
				controller.textfield.props.f1 = 1.0f;
			}
			else
			{
				controller.email_is_valid = true;
			}

			controller.callback_receieved = false;
		}
		else if(controller.got_continue && valid(controller.textfield.props.key3))
		{
			controller.current_container.transitionOff ("WARNING_RIGHT");
			controller.current_container.transitionOff ("WARNING_LEFT");
			controller.current_container.transitionOn ("CONTINUE");
			controller.got_continue = false;
			controller.textfield.props.f1 = 0.0f;
			controller.audioplayer.Play((int) SoundEffectName.MISC);
		}
	}
}
