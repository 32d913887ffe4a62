/*
 * Mode menu that lets the user pick one of three modes, then loads that mode's scene when the
 * send-order button is tapped. Picking a mode updates the shared selection field, plays an exit
 * effect for the previous choice and an entry effect for the new one, and disables only the chosen
 * button. Button callbacks are wired once on the first frame. sendorder reads selection to choose
 * which configured scene name to load.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeSelection_Scene : MonoBehaviour
{
	/// <summary>
	/// NONE holds until the user picks a mode, and sendorder does nothing while it holds.
	/// </summary>
	private enum Selection { NONE, MISSION, SENTRY, TRAINING };
	private Selection selection = Selection.NONE;

	public string TraningSceneName = "training";
	public string SentrySceneName;
	public string MissionSceneName;

	public GlobalButton trainingButton;
	public GlobalButton missionButton;
	public GlobalButton sentryButton;
	public GlobalButton backButton;
	public SendOrderButton sendButton;

	public bool NoRobot;

	private RobotSoundOverride MyRobotSoundOverride;

	private bool started;
	private float timer;

	// Use this for initialization
	void Start()
	{
		VideoService.EnableSensorData();
	}

	// Update is called once per frame
	void Update()
	{
		// Buttons are wired on the first Update rather than in Start, and the flag keeps the
		// wiring to a single time.
		if (!started)
		{
			started = true;
			showButtons();
		}
	}

	void showButtons()
	{
		trainingButton.show((bool r) =>
		{
			training();
		});

		missionButton.show((bool r) =>
		{
			mission();
		});

		sentryButton.show((bool r) =>
		{
			sentry();
		});

		sendButton.show((bool r) =>
		{
			sendorder();
		});

		backButton.show((bool r) =>
		{
			SceneService.LoadScene("consolefound");
		});

		SoundService.Play("Ambient_powerup");
	}

	void deactivate_current()
	{
		// Plays the exit effect for the mode being left; with nothing chosen yet it plays the help
		// effect instead.
		if (selection == Selection.NONE)
		{
			BlingMaster.PlayBling("text_deactivate_help");
		}
		else if (selection == Selection.MISSION)
		{
			BlingMaster.PlayBling("text_deactivate_mission");
		}
		else if (selection == Selection.SENTRY)
		{
			BlingMaster.PlayBling("text_deactivate_sentry");
		}
		else if (selection == Selection.TRAINING)
		{
			BlingMaster.PlayBling("text_deactivate_training");
		}
	}

	public void mission()
	{
		RobotDeviceCommand.Speak("SWS_MENU_mission_01", false);
		// Must run before selection changes so the exit effect matches the previous mode.
		deactivate_current();
		selection = Selection.MISSION;
		trainingButton.unglow();
		sentryButton.unglow();
		// Re-enabling the other two buttons and disabling this one stops the same mode being
		// chosen twice in a row, while switching to another mode stays possible.
		trainingButton.Active = true;
		sentryButton.Active = true;
		missionButton.Active = false;
		BlingMaster.PlayBling("text_activate_mission");
		sendButton.pulse();
	}

	public void training()
	{
		RobotDeviceCommand.Speak("SWS_MENU_training_01", false);
		deactivate_current();
		selection = Selection.TRAINING;
		missionButton.unglow();
		sentryButton.unglow();
		missionButton.Active = true;
		sentryButton.Active = true;
		trainingButton.Active = false;
		BlingMaster.PlayBling("text_activate_training");
		sendButton.pulse();
	}

	public void sentry()
	{
		RobotDeviceCommand.Speak("SWS_MENU_sentry_01", false);
		deactivate_current();
		selection = Selection.SENTRY;
		trainingButton.unglow();
		missionButton.unglow();
		trainingButton.Active = true;
		missionButton.Active = true;
		sentryButton.Active = false;
		BlingMaster.PlayBling("text_activate_sentry");
		sendButton.pulse();
	}

	public void sendorder()
	{
		if (selection == Selection.MISSION)
		{
			SceneService.LoadScene(MissionSceneName);
		}
		else if (selection == Selection.TRAINING)
		{
			SceneService.LoadScene(TraningSceneName);
		}
		else if (selection == Selection.SENTRY)
		{
			SceneService.LoadScene(SentrySceneName);
		}
	}
}
