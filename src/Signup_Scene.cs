/*
 * Runs a sign-up screen where the create button checks the email format, a password of at least
 * six characters and a matching confirmation. It then asks the cloud service to create the user,
 * loads the profile and moves to the verify scene. Any failure turns the fields red and re-shows
 * the create button after 1.5 seconds, timed in Update; the sign-in button switches scenes.
 */
using System;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class Signup_Scene : MonoBehaviour
{
	public InputField emailField;
	public InputField passField;
	public InputField confirmField;
	public LongButton signinButton;
	public LongButton createButton;
	public Color redColor;
	public Color whiteColor;

	/// <summary>
	/// Real time of the last failure; zero means no re-show is pending.
	/// </summary>
	private float reshow = 0;
	/// <summary>
	/// Set by DomainMapper inside a Regex.Replace call so IsValidEmail can detect a failed IDN
	/// conversion.
	/// </summary>
	private bool invalid = false;

	void Start ()
	{
		showButtons();
	}

	void Update ()
	{
		if (reshow > 0 && Time.realtimeSinceStartup - reshow > 1.5f) {
			reshow = 0;
			showCreateButton ();
		}
	}

	public void emailChanged(string s){
		emailField.textComponent.color = whiteColor;
	}

	public void passwChanged(string s){
		passField.textComponent.color = whiteColor;
	}

	public void confirmChanged(string s){
		confirmField.textComponent.color = whiteColor;
	}

	private string DomainMapper(Match match)
	{
		// IdnMapping class with default property values.
		IdnMapping idn = new IdnMapping();

		string domainName = match.Groups[2].Value;
		try {
			domainName = idn.GetAscii(domainName);
		}
		catch (ArgumentException) {
			invalid = true;
		}
		// Rebuilds the matched text from the "@" in group 1 and the ASCII-encoded domain.
		return match.Groups[1].Value + domainName;
	}

	private bool IsValidEmail(string strIn)
	{
		// Cleared first so a failure flagged by an earlier call does not carry over.
		invalid = false;
		if (String.IsNullOrEmpty(strIn))
			return false;

		// Use IdnMapping class to convert Unicode domain names.
		strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper);
		if (invalid)
			return false;

		// Return true if strIn is in valid e-mail format.
		return Regex.IsMatch(strIn,
			@"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
			@"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
			RegexOptions.IgnoreCase);
	}

	private bool validate(){
  		emailField.textComponent.color = whiteColor;
  		passField.textComponent.color = whiteColor;
  		confirmField.textComponent.color = whiteColor;

		if(!IsValidEmail(emailField.text)){
			emailField.textComponent.color = redColor;
			return false;
		}

		// Length must exceed five, so six characters is the shortest accepted password.
		if(!(passField.text.Length > 5)){
			passField.textComponent.color = redColor;
			confirmField.textComponent.color = redColor;
			return false;
		}

		if(passField.text != confirmField.text){
			passField.textComponent.color = redColor;
			confirmField.textComponent.color = redColor;
			return false;
		}

		return true;
	}

	private void showCreateButton(){
		createButton.show((bool r) => {
			if (validate ()) {
				CloudService.CreateUser (emailField.text, passField.text, (bool cu) => {
					if (cu) {
						ProfileService.Load ((bool r2) => {
							SceneService.LoadScene ("verify");
						});
					} else {
						emailField.textComponent.color = redColor;
						passField.textComponent.color = redColor;
						confirmField.textComponent.color = redColor;
						// A failed creation schedules a re-show the same way a failed validation
						// does.
						reshow = Time.realtimeSinceStartup;
					}
				});
			} else {
				// Stamping the time lets Update call showCreateButton again 1.5 seconds later.
				reshow = Time.realtimeSinceStartup;
			}
		});
	}

	private void showButtons()
  {
      showCreateButton ();
      
      signinButton.show ((bool r) => {
          SceneService.LoadScene ("signin");
      });
  }
}
