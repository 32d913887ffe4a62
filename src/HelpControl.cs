/*
 * Drives a status bar and a help panel. Every frame it scales a battery pip by sensor voltage and
 * shows one of five signal icons chosen from RSSI. On request it opens a panel whose title and
 * text depend on the scene type set in the Inspector. In Mission_Mode, opening hides the
 * back-button canvas, and also the inset camera when the main camera's far clip plane exceeds 10;
 * closing restores both. Closing sets the FadeOut animator bool and waits 0.8 seconds before
 * swapping the buttons back and deactivating the panel.
 */
using UnityEngine;
using ZalleRia;
using UnityEngine.UI;
using System.Collections;

public class HelpControl : MonoBehaviour 
{
	/// <summary>
	/// Selects the localized key pair SetHelpInfo loads and whether the Mission_Mode camera and
	/// back-button handling applies.
	/// </summary>
	public ScenesType CurrentSceneType;
	[SerializeField]
	private Image BatteryPip;
	[SerializeField]
	private Image RSSI_100;
	[SerializeField]
	private Image RSSI_75;
	[SerializeField]
	private Image RSSI_50;
	[SerializeField]
	private Image RSSI_25;
	[SerializeField]
	private Image RSSI_0;
	[SerializeField]
	private GameObject InformationButton;
	[SerializeField]
	private GameObject CloseButton;
	[SerializeField]
	private GameObject HelpPanel;
	[SerializeField]
	private Text Title;
	[SerializeField]
	private Text Help; 
	[SerializeField]
	private Animator AnimatorController;

    [Header("Mission Mode stuff")]
    public Camera InsetCam;
    public GameObject BackButtonCanvas;

	/// <summary>
	/// Cached in Start. The battery refresh called from Update reads it, and Unity runs Start
	/// before the first Update.
	/// </summary>
	private RectTransform _BatteryRectTransform = null;

	public enum ScenesType
	{
		Wifi_Scene,
		Console_Connected_Scene,
		Settings_Scene,
		Firmware_Update_Scene,
		I_D_Registration_Scene,
		ModeSelection_Scene,
		Training_Scene,
		Create_Actions_Scene,
		Manage_Actions_Scene,
		Sentry_Scene,
		Create_Patrol_Scene,
		Start_Patrol_Scene,
		Mission_Mode
	};
	// Use this for initialization
	void Start () 
	{
		_BatteryRectTransform = BatteryPip.gameObject.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		RefreshBatteryState();
		RefreshSetRSSIState();
	}
	private void RefreshBatteryState()
	{
		// While the pip is inactive no sensor read happens, and the scale keeps its last value.
		if(_BatteryRectTransform.gameObject.activeInHierarchy)
		{
			if(VideoService.Available)
			{
				VideoService.SensorData data = VideoService.Sensors();
				// Voltage is divided by 100 and clamped to 0.01 through 1 for the x scale. For
				// example, voltage 85 gives 0.85, 150 gives 1, and 0 gives 0.01.
				float redYouGreen = data.voltage / 100f;
                if (redYouGreen > 1f) { redYouGreen = 1f; }
                if (redYouGreen < 0.01f) { redYouGreen = 0.01f; }
                _BatteryRectTransform.localScale = new Vector3(redYouGreen,
                _BatteryRectTransform.localScale.y,
                _BatteryRectTransform.localScale.z);
			}
		}
	}
	/// <summary>
	/// Every path through this method leaves exactly one of the five RSSI icons active.
	/// </summary>
	private void RefreshSetRSSIState()
	{
		if(ServerService.ConnectionCount > 0)
		{
			if(VideoService.Available)
			{
				VideoService.SensorData data = VideoService.Sensors();
				// The absolute value is taken, so a reading of -55 becomes 55 and lands in the 75
				// band. Bands: under 40 is 100, 40 to 60 is 75, 61 to 70 is 50, 71 to 79 is 25,
				// and 80 or more is 0.
				int rssiLevel = Mathf.Abs(data.rssi);
				if (rssiLevel < 40)
				{
					RSSI_100.gameObject.SetActive(true);
					RSSI_75.gameObject.SetActive(false);
					RSSI_50.gameObject.SetActive(false);
					RSSI_25.gameObject.SetActive(false);
					RSSI_0.gameObject.SetActive(false);
				}
				else if (rssiLevel < 61)
				{
					RSSI_100.gameObject.SetActive(false);
					RSSI_75.gameObject.SetActive(true);
					RSSI_50.gameObject.SetActive(false);
					RSSI_25.gameObject.SetActive(false);
					RSSI_0.gameObject.SetActive(false);
				}
				else if (rssiLevel < 71)
				{
					RSSI_100.gameObject.SetActive(false);
					RSSI_75.gameObject.SetActive(false);
					RSSI_50.gameObject.SetActive(true);
					RSSI_25.gameObject.SetActive(false);
					RSSI_0.gameObject.SetActive(false);
				}
				else if (rssiLevel < 80)
				{
					RSSI_100.gameObject.SetActive(false);
					RSSI_75.gameObject.SetActive(false);
					RSSI_50.gameObject.SetActive(false);
					RSSI_25.gameObject.SetActive(true);
					RSSI_0.gameObject.SetActive(false);
				}
				else
				{
					RSSI_100.gameObject.SetActive(false);
					RSSI_75.gameObject.SetActive(false);
					RSSI_50.gameObject.SetActive(false);
					RSSI_25.gameObject.SetActive(false);
					RSSI_0.gameObject.SetActive(true);
				}
			}
			else
			{
				// With no video service, or in the outer else with no connection, the display
				// falls back to the 0 icon.
				RSSI_100.gameObject.SetActive(false);
				RSSI_75.gameObject.SetActive(false);
				RSSI_50.gameObject.SetActive(false);
				RSSI_25.gameObject.SetActive(false);
				RSSI_0.gameObject.SetActive(true);
			}
		}
		else
		{
			RSSI_100.gameObject.SetActive(false);
			RSSI_75.gameObject.SetActive(false);
			RSSI_50.gameObject.SetActive(false);
			RSSI_25.gameObject.SetActive(false);
			RSSI_0.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Every ScenesType value has its own case, so each call replaces both the title and the body
	/// with that scene's fixed key pair.
	/// </summary>
	void SetHelpInfo()
	{
		switch (CurrentSceneType)
		{
			case ScenesType.Wifi_Scene:
				{
					Title.text = LocalService.Text("CONNECTING_HELP_TITLE");
					Help.text = LocalService.Text("CONNECTING_HELP");
					break;
				}
			case ScenesType.Console_Connected_Scene:
				{
					Title.text = LocalService.Text("CONNECTED_HELP_TITLE");
					Help.text = LocalService.Text("CONNECTED_HELP");
					break;
				}
			case ScenesType.Settings_Scene:
				{
					Title.text = LocalService.Text("SETTINGS_HELP_TITLE");
					Help.text = LocalService.Text("SETTINGS_HELP");
					break;
				}
			case ScenesType.Firmware_Update_Scene:
				{
					Title.text = LocalService.Text("FIRMWARE_HELP_TITLE");
					Help.text = LocalService.Text("FIRMWARE_HELP");
					break;
				}
			case ScenesType.I_D_Registration_Scene:
				{
					Title.text = LocalService.Text("SCANS_HELP_TITLE");
					Help.text = LocalService.Text("SCANS_HELP");
					break;
				}
			case ScenesType.ModeSelection_Scene:
				{
					Title.text = LocalService.Text("ASSIGNMENT_HELP_TITLE");
					Help.text = LocalService.Text("ASSIGNMENT_HELP");
					break;
				}
			case ScenesType.Training_Scene:
				{
					Title.text = LocalService.Text("TRAINING_HELP_TITLE");
					Help.text = LocalService.Text("TRAINING_HELP");
					break;
				}
			case ScenesType.Create_Actions_Scene:
				{
					Title.text = LocalService.Text("ACTIONS_HELP_TITLE");
					Help.text = LocalService.Text("ACTIONS_HELP");
					break;
				}
			case ScenesType.Manage_Actions_Scene:
				{
					Title.text = LocalService.Text("MANAGING_HELP_TITLE");
					Help.text = LocalService.Text("MANAGING_HELP");
					break;
				}
			case ScenesType.Sentry_Scene:
				{
					Title.text = LocalService.Text("SENTRY_HELP_TITLE");
					Help.text = LocalService.Text("SENTRY_HELP");
					break;
				}
			case ScenesType.Create_Patrol_Scene:
				{
					Title.text = LocalService.Text("PATROLS_HELP_TITLE");
					Help.text = LocalService.Text("PATROLS_HELP");
					break;
				}
			case ScenesType.Start_Patrol_Scene:
				{
					Title.text = LocalService.Text("START_PATROL_HELP_TITLE");
					Help.text = LocalService.Text("START_PATROL_HELP");
					break;
				}
			case ScenesType.Mission_Mode:
				{
					Title.text = LocalService.Text("MISSION_HELP_TITLE");
					Help.text = LocalService.Text("MISSION_HELP");
					break;
				}
		}
	}

    /// <summary>
    /// Started by OnClosehelpPanel after it sets the FadeOut bool. The panel and close button stay
    /// active for 0.8 seconds before being turned off.
    /// </summary>
    IEnumerator _FadeOut()
    {
        yield return new WaitForSeconds(0.8f);
        InformationButton.SetActive(true);
        if (CurrentSceneType == ScenesType.Mission_Mode)
        {
            InsetCam.enabled = true;
            BackButtonCanvas.SetActive(true);
        }
        CloseButton.SetActive(false);
        HelpPanel.SetActive(false);
    }

	/// <summary>
	/// Opening happens at once, with no animation. SetHelpInfo runs last, so the panel text matches
	/// the current scene type.
	/// </summary>
	public void OnOpneHelpPanel()
	{
		InformationButton.SetActive(false);
		CloseButton.SetActive(true);
		HelpPanel.SetActive(true);
        if (CurrentSceneType == ScenesType.Mission_Mode)
        {
            // The inset camera is disabled only when the far clip plane is over 10, yet _FadeOut
            // re-enables it in every Mission_Mode close.
            if (Camera.main.farClipPlane > 10f)
            {
                InsetCam.enabled = false;
            }
            BackButtonCanvas.SetActive(false);
        }
		SetHelpInfo();
	}

	public void OnClosehelpPanel()
	{
		AnimatorController.SetBool("FadeOut", true);
		StartCoroutine(_FadeOut());
	}
	/// <summary>
	/// Replaces the scene-based text with any pair of localization keys. A later OnOpneHelpPanel
	/// call overwrites it through SetHelpInfo.
	/// </summary>
	public void UpdateHelpText(string TitleText, string HelpText)
	{
		Title.text = LocalService.Text(TitleText);
		Help.text  = LocalService.Text(HelpText);
	}
}
