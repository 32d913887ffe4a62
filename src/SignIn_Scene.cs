/*
 * Checks an email and password locally, then signs in through the cloud service. A verified email
 * loads the profile and routes to search; an unverified one goes to the verify screen. A failed
 * check or login turns the fields red, and Update shows the sign-in button again 1.5 seconds
 * later. A reset-password button appears once the email field has text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using System.Text.RegularExpressions;
using System;

public class SignIn_Scene : MonoBehaviour
{
	public InputField
		emailField;

	public InputField
		passField;

	public LongButton
		submitButton;

	public LongButton
		createButton;

	public Color
		redColor;

	public Color
		whiteColor;

	private float
		reshow;

	private bool
		invalid;
    public GameObject resetCanvas;

    public GameObject resetButton;

    private void Start ()
	{
		this.showButtons ();
	}

	private void Update ()
	{
		// reshow is zero when nothing is pending; real time since startup is used, so time scaling
		// does not stretch the delay.
		if (this.reshow > 0f && Time.realtimeSinceStartup - this.reshow > 1.5f) {
			this.reshow = 0f;
			this.showSignInButton ();
		}

	}

    public void resetPassword() {

		resetCanvas.SetActive(true);

		// The callback does nothing, so the dialog stays open until closeRestDialog is called.
		CloudService.SendPasswordResetEmail (emailField.text,delegate (bool r) { 
			
		});
	}

    public void closeRestDialog() {

		resetCanvas.SetActive(false);
	}

	private string DomainMapper (Match match)
	{
		// use IdnMapping class to convert Unicode domain names.
		var idn = new IdnMapping ();
		// Pull out and process domain name; an invalid one marks the address as invalid
		string domainName = match.Groups [2].Value;
		try {
			domainName = idn.GetAscii (domainName);
		} catch (ArgumentException) {
			this.invalid = true;
		}
		return match.Groups [1].Value + domainName;
	}

	private bool IsValidEmail (string strIn)
	{
		// The flag is cleared before each check because DomainMapper only ever sets it.
		this.invalid = false;
		if (String.IsNullOrEmpty (strIn)) {
			return false;
		}
		
		// Use IdnMapping class to convert Unicode domain names.
		strIn = Regex.Replace (strIn, @"(@)(.+)$", this.DomainMapper);
		if (this.invalid) {
			return false;
		}
		// Return true if strIn is in valid e-mail format.
		return Regex.IsMatch (strIn, @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
	}

	private bool validate ()
	{
		this.emailField.textComponent.color = this.whiteColor;
		this.passField.textComponent.color = this.whiteColor;
		if (!this.IsValidEmail (this.emailField.text)) {
			this.emailField.textComponent.color = this.redColor;
			return false;
		}
		// At least six characters are required: "abcde" fails, "abcdef" passes.
		bool isPassValid = this.passField.text.Length > 5;
		if (!isPassValid) {
			this.passField.textComponent.color = this.redColor;
			return false;
		}
		return true;
	}

	public void emailChanged (string s)
	{
		this.emailField.textComponent.color = this.whiteColor;
		if (s.Length > 0) {
			resetButton.SetActive(true);
		} else {
			resetButton.SetActive(false);
		}
	}

	public void passwChanged (string s)
	{
		this.passField.textComponent.color = this.whiteColor;
	}

	private void showSignInButton ()
	{
		this.submitButton.show (delegate(bool r) {
			if (this.validate ()) {
				CloudService.Login (emailField.text, passField.text, delegate (bool lr) {
					if (lr) {
						Debug.Log ("login success");
						CloudService.IsEmailVerified (delegate (bool c2) {
							Debug.Log ("Email Verified: " + c2);
							if (c2) {
                                ProfileService.Load (delegate(bool psr) {
                                    SceneService.LoadScene ("search");
                                });
								
							} else {
								SceneService.LoadScene ("verify");
							}
						});
					} else {
						this.emailField.textComponent.color = this.redColor;
						this.passField.textComponent.color = this.redColor;
						Debug.Log ("login failed");
						// Starting the timer lets Update show the submit button again 1.5 seconds
						// later for another try.
						this.reshow = Time.realtimeSinceStartup;
					}
				});
			} else {
				this.reshow = Time.realtimeSinceStartup;
			}
		});
	}

	private void showButtons ()
	{
        // Stays hidden until emailChanged sees text in the email field.
        resetButton.SetActive(false);
		this.createButton.show (delegate(bool r) {
			SceneService.LoadScene ("signup");
		});
		this.showSignInButton ();
	}
}
