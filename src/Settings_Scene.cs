/*
 * Builds the settings screen. It fills in the account email and active robot label and wires the
 * account, language, robot and direct-connect buttons to scene changes. It binds the music and
 * effects switches to saved profile values and listens for a server message that carries the
 * robot's volume. The volume slider sends its value to the robot when dragging ends. The receive
 * callback is kept so that OnDestroy can cancel it.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
using System;

public class Settings_Scene : MonoBehaviour
{
	public LongButton
		signOutButton;

	public LongButton
		resetButton;

	public LongButton
		firmwareButton;

	public LongButton
		langButton;

	public LongButton
		robotButton;

	public LongButton
		directButton;

	public GlobalButton
		backButton;

	public Text
		accountEmail;

	public Text
		activeRobotText;

	public GlobalSwitchButton
		music;

	public GlobalSwitchButton
		sfx;

	public Slider
		robotVolumeSlider;

	private bool
		adjusting_volume;

	private ServerService.Callback
		callback;

	public ConnectivityNavigationState
		navigationState;

	private void Start ()
	{
		// In the editor with no previous scene, the profile is loaded first so the trooper number
		// is present when the label is built; otherwise the profile already loaded is used.
		if (Application.isEditor) {
			string previous = SceneService.Previous ();
			if (string.IsNullOrEmpty (previous)) {
				ProfileService.Load (delegate(bool r) {
					this.activeRobotText.text = LocalService.Text ("STORMTROOPER-") + "-" + ProfileService.TrooperNumber;
					this.showButtons ();
				});
			} else {
				this.activeRobotText.text = LocalService.Text ("STORMTROOPER-") + "-" + ProfileService.TrooperNumber;
				this.showButtons ();
			}
		} else {
			this.activeRobotText.text = LocalService.Text ("STORMTROOPER-") + "-" + ProfileService.TrooperNumber;
			this.showButtons ();
		}
		RobotDeviceCommand.RequestSensor ();
	}

	private void OnDestroy ()
	{
		if (this.callback != null) {
			ServerService.Cancel (this.callback);
			this.callback = null;
		}
	}

	private void Update ()
	{
	}

	public void robotVolumeBegin ()
	{
		this.adjusting_volume = true;
	}

	public void robotVolumeEnd ()
	{
		Debug.Log ("robotVolumeEnd = " + this.robotVolumeSlider.value);
		// The slider's float value is truncated to a byte, so 12.9 is sent as 12.
		RobotDeviceCommand.ChangeVolume ((byte)this.robotVolumeSlider.value);
		this.adjusting_volume = false;
	}

	private void showButtons ()
	{
		this.accountEmail.text = CloudService.Email;
		this.signOutButton.show (delegate(bool r) {
			this.backButton.hide ();
			CloudService.LogOut (delegate(bool r2) {
				SoundService.FadeStopMusic (2f);
				// Records on the shared navigation state which settings action led to
				// connectivity, before that scene loads.
				this.navigationState.path = ConnectivityNavigationState.Path.SETTINGS_CHANGE_ACCOUNT;
				SceneService.LoadScene ("connectivity");
			});
		});
		this.backButton.show (delegate(bool bb) {
			if (bb) {
				SceneService.LoadScene ("consolefound");
			}
		});
		this.langButton.show (delegate(bool ln) {
			SceneService.LoadScene ("language");
		});
		this.robotButton.show (delegate(bool nr) {
			SoundService.FadeStopMusic (2f);
			this.navigationState.path = ConnectivityNavigationState.Path.SETTINGS_SETUP_ROBOT;
			SceneService.LoadScene ("connectivity");
		});
		this.directButton.show (delegate(bool db) {
			SoundService.FadeStopMusic (2f);
			this.navigationState.path = ConnectivityNavigationState.Path.SETTINGS_DIRECT_CONNECT;
			SceneService.LoadScene ("connectivity");
		});
		// Each switch starts from the saved profile value; toggling sets its volume to full or
		// silent and saves the new state.
		this.music.onstate (ProfileService.Music, delegate(bool mr) {
			if (mr) {
				SoundService.MusicVolume = 1f;
				ProfileService.Music = true;
			} else {
				SoundService.MusicVolume = 0f;
				ProfileService.Music = false;
			}
		});
		this.sfx.onstate (ProfileService.Sfx, delegate(bool sr) {
			if (sr) {
				SoundService.SfxVolume = 1f;
				ProfileService.Sfx = true;
			} else {
				SoundService.SfxVolume = 0f;
				ProfileService.Sfx = false;
			}
		});
		this.callback = ServerService.Receive (4000, string.Empty, delegate(ServerService.Callback c) {
			// The first four bytes hold a length, and byte 33 is read as the volume only when that
			// length is at least 34; a length of 33 or less is ignored.
			uint buffer_size = BitConverter.ToUInt32 (c.buffer, 0);
			if (buffer_size < 33 + 1) {
				return;
			}
			byte volume = c.buffer [33];
			this.robotVolumeSlider.value = volume;
			Debug.Log ("Got vollume from SD " + volume);
		});
	}
}
