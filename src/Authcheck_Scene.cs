/*
 * Shows a checking message, asks the cloud service whether a user is signed in, and shows the
 * result. It then plays the reverse animation, and reverse_complete uses the stored result to
 * route to sign-up, console connect or search.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;

public class Authcheck_Scene : MonoBehaviour
{
	public string checkText = "CHECKING FOR SECURE CONNECTION . . .";

	public string foundText = "CONNECTION FOUND";

	public string notfoundText = "CONNECTION NOT FOUND";

	public Localize
		searchtextloc;

	public Text
		searchtext;

	public Color
		checkingColor;

	public Color
		foundColor;

	public Color
		notfoundColor;

	/// <summary>
	/// Set only inside the login callback, and reverse_complete reads it, so the result must arrive
	/// before routing.
	/// </summary>
	private bool
		has_auth;

	private void Start ()
	{
		this.searchtextloc.text = this.checkText;
		this.searchtext.color = this.checkingColor;
	}

	private void Update ()
	{
	}

	public void checking_complete ()
	{
		// For a signed-in user the profile is loaded before the reverse animation plays, so
		// reverse_complete can read its trooper number.
		CloudService.IsLoggedIn (delegate(bool r) {
			this.has_auth = r;
			this.searchtext.color = this.foundColor;
			if (this.has_auth) {
				this.searchtextloc.text = this.foundText;
			} else {
				this.searchtextloc.text = this.notfoundText;
			}
			if (this.has_auth) {
				ProfileService.Load (delegate(bool loaded) {
					BlingMaster.PlayBling ("CheckingReverse");
				});
			} else {
				BlingMaster.PlayBling ("CheckingReverse");
			}
		});
	}

	private void reverse_complete ()
	{
		if (this.has_auth) {
			string trooper_number = ProfileService.TrooperNumber;
			if (string.IsNullOrEmpty (trooper_number)) {
				SceneService.LoadScene ("consoleconnect");
			} else {
				SceneService.LoadScene ("search");
			}
		} else {
			SceneService.LoadScene ("signup");
		}
	}
}
