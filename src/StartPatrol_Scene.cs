/*
 * Manages four saved patrol slots. Every frame, Update polls the profile and shows each slot's
 * highlight image and delete button only while a patrol is stored there. A slot press loads that
 * patrol's JSON into the PatrolData component, compiles it with its password and pushes the
 * result. The on-patrol panel then shows until stop is pressed. Delete handlers remove a slot, and
 * the change appears at the next refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPatrol_Scene : MonoBehaviour
{
	[SerializeField]
	private Image
		BlueButtonImage_1;

	[SerializeField]
	private Image
		BlueButtonImage_2;

	[SerializeField]
	private Image
		BlueButtonImage_3;

	[SerializeField]
	private Image
		BlueButtonImage_4;

	[SerializeField]
	private Button
		DeleteButton_1;

	[SerializeField]
	private Button
		DeleteButton_2;

	[SerializeField]
	private Button
		DeleteButton_3;

	[SerializeField]
	private Button
		DeleteButton_4;

	/// <summary>
	/// These mirror ProfileService.HasPatrol for slots 0 to 3, and RefreshButtons rewrites them
	/// every frame, so values set elsewhere are overwritten.
	/// </summary>
	public bool
		ActionOneLoaded;

	public bool
		ActionTwoLoaded;

	public bool
		ActionThreeLoaded;

	public bool
		ActionFourLoaded;

	private PatrolData
		patrolData;

	private PatrolCompiler
		pcomp;

	public LongButton
		creatPatrolButton;

	public GameObject
		onPatrolPanel;

	public GlobalButton
		back;

	private void Awake ()
	{
		// PatrolData must sit on the same GameObject, because _play reads its password and list.
		this.patrolData = base.GetComponent<PatrolData> ();
	}

	private void Start ()
	{
		this.showbuttons ();
	}

	private void Update ()
	{
		this.RefreshButtons ();
	}

	public void OnButtonOne ()
	{
		// The flag comes from the last Update, so a press on an empty slot does nothing; buttons
		// One to Four use slots 0 to 3.
		if (this.ActionOneLoaded) {
			SoundService.Play ("GenericButton");
			SimpleJSON.JSONNode patrolString = ProfileService.LoadPatrol (0);
			this.patrolData.BuildFromJSON (patrolString);
			this._play ();
		}
	}

	public void OnButtonTwo ()
	{
		if (this.ActionTwoLoaded) {
			SoundService.Play ("GenericButton");
			SimpleJSON.JSONNode patrolString = ProfileService.LoadPatrol (1);
			this.patrolData.BuildFromJSON (patrolString);
			this._play ();
		}
	}

	public void OnButtonThree ()
	{
		if (this.ActionThreeLoaded) {
			SoundService.Play ("GenericButton");
			SimpleJSON.JSONNode patrolString = ProfileService.LoadPatrol (2);
			this.patrolData.BuildFromJSON (patrolString);
			this._play ();
		}
	}

	public void OnButtonFour ()
	{
		if (this.ActionFourLoaded) {
			SoundService.Play ("GenericButton");
			SimpleJSON.JSONNode patrolString = ProfileService.LoadPatrol (3);
			this.patrolData.BuildFromJSON (patrolString);
			this._play ();
		}
	}

	public void onStop ()
	{
		this.onPatrolPanel.SetActive (false);
		RobotDeviceCommand.StopPatrol ();
	}

	private void _play ()
	{
		// A new compiler is built for each play, and its Text output is what gets pushed.
		this.pcomp = new PatrolCompiler (this.patrolData.Password, this.patrolData.PatrolDataList);
		PushService.Push (this.pcomp.Text);
		this.onPatrolPanel.SetActive (true);
	}

	public void OnDeleteButtonOne ()
	{
		SoundService.Play ("GenericButton");
		// Only the saved slot is removed; its image and delete button hide on the next frame, when
		// RefreshButtons polls again.
		ProfileService.RemovePatrol (0);
	}

	public void OnDeleteButtonTwo ()
	{
		SoundService.Play ("GenericButton");
		ProfileService.RemovePatrol (1);
	}

	public void OnDeleteButtonThree ()
	{
		SoundService.Play ("GenericButton");
		ProfileService.RemovePatrol (2);
	}

	public void OnDeleteButtonFour ()
	{
		SoundService.Play ("GenericButton");
		ProfileService.RemovePatrol (3);
	}

	/// <summary>
	/// Polling every frame keeps the four slots in step with saved data, including deletions made
	/// by the handlers above.
	/// </summary>
	private void RefreshButtons ()
	{
		this.ActionOneLoaded = ProfileService.HasPatrol (0);
		this.ActionTwoLoaded = ProfileService.HasPatrol (1);
		this.ActionThreeLoaded = ProfileService.HasPatrol (2);
		this.ActionFourLoaded = ProfileService.HasPatrol (3);
		if (this.ActionOneLoaded) {
			this.BlueButtonImage_1.gameObject.SetActive (true);
			this.DeleteButton_1.gameObject.SetActive (true);
		} else {
			this.BlueButtonImage_1.gameObject.SetActive (false);
			this.DeleteButton_1.gameObject.SetActive (false);
		}
		if (this.ActionTwoLoaded) {
			this.BlueButtonImage_2.gameObject.SetActive (true);
			this.DeleteButton_2.gameObject.SetActive (true);
		} else {
			this.BlueButtonImage_2.gameObject.SetActive (false);
			this.DeleteButton_2.gameObject.SetActive (false);
		}
		if (this.ActionThreeLoaded) {
			this.BlueButtonImage_3.gameObject.SetActive (true);
			this.DeleteButton_3.gameObject.SetActive (true);
		} else {
			this.BlueButtonImage_3.gameObject.SetActive (false);
			this.DeleteButton_3.gameObject.SetActive (false);
		}
		if (this.ActionFourLoaded) {
			this.BlueButtonImage_4.gameObject.SetActive (true);
			this.DeleteButton_4.gameObject.SetActive (true);
		} else {
			this.BlueButtonImage_4.gameObject.SetActive (false);
			this.DeleteButton_4.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Goes to the same scene as the create-patrol button wired in showbuttons.
	/// </summary>
	public void startpatrol ()
	{
		SceneService.LoadScene ("patrolbuilder");
	}

	private void showbuttons ()
	{
		this.back.show (delegate (bool r) {
			SceneService.LoadScene ("sentryselect");
		});
		this.creatPatrolButton.show (delegate (bool r) {
			SceneService.LoadScene ("patrolbuilder");
		});
	}
}
