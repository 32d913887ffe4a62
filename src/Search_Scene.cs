/*
 * Connection screen that broadcasts the saved trooper number, waits up to 25 seconds for a server
 * connection, then asks the robot for its saved networks and firmware version. The timer field
 * holds the start time and is zeroed once the search ends, which stops both the timeout and the
 * connection checks in Update. After a connection, saved-network requests repeat every 3 seconds
 * until a 503 reply is parsed. That reply triggers a version request, and the 510 reply either
 * shows the update prompt or continues. Receive callbacks are kept so they can be cancelled when
 * finished or when the scene is destroyed.
 */
using System;
using System.Text;
using UnityEngine;
using DeadMosquito.AndroidGoodies;
using ZalleRia;
using UnityEngine.UI;

public class Search_Scene : MonoBehaviour
{
	public Text searchtext;
	public Localize searchTextLocal;
	public string checkText = "CHECKING FOR SECURE CONNECTION . . .";
	public string foundText = "CONNECTION FOUND";
	public string notfoundText = "CONNECTION NOT FOUND";
	public Color checkingColor;
	public Color foundColor;
	public Color notfoundColor;

	private float timer;

	private ServerService.Callback cb;
	private ServerService.Callback cb2;

	private bool got_503;

	public Localize secondConnectText;
	public LongButton secondConnectButton;

	private int focus_count;

	public Text emailText;
	public Text trooperText;
	public Text networkText;

	private ServerService.Callback version_callback;

	private ServerService.Callback power_callback;

	public GameObject needsUpdateCanvas;
	public LongButton needsUpdateButton;

	// Use this for initialization
	void Start()
	{
		needsUpdateCanvas.SetActive( false );
		emailText.text = string.Empty;
		trooperText.text = string.Empty;
		networkText.text = string.Empty;
		searchTextLocal.text = checkText;
		searchtext.color = checkingColor;
		timer = Time.realtimeSinceStartup;
		secondConnectText.gameObject.SetActive(false);
		NetworkService.Broadcast(true);

		// The broadcast and the connection listener start only after the profile loads, because
		// waitForAConnection reads the trooper number.
		ProfileService.Load((bool r) =>
		{
			emailText.text = CloudService.Email;
			trooperText.text = LocalService.Text("STORMTROOPER-") + ProfileService.TrooperNumber;
			networkText.text = ProfileService.LastNetwork;
			waitForAConnection();
		});

		// The 503 listener is registered at once, before any saved-network request is sent.
		callbacks();
	}

	// Update is called once per frame
	void Update()
	{
		// Example: if the search started at 3.0 s, the timeout fires once realtimeSinceStartup
		// passes 28.0 s; zeroing timer keeps it from firing again.
		if (timer > 0 && Time.realtimeSinceStartup - timer > 25)
		{
			timer = 0;
			searchtext.color = notfoundColor;
			searchTextLocal.text = notfoundText;
			TimerService.Add(2, (bool tr) =>
			{
				SceneService.LoadScene("connectfailed");
			});
		}
		else if (timer > 0 && ServerService.ConnectionCount > 0)
		{
			gotConnection();
		}
	}

	void OnDestroy()
	{
		if (cb != null)
		{
			ServerService.Cancel(cb);
			cb = null;
		}
		if (cb2 != null)
		{
			ServerService.Cancel(cb2);
			cb2 = null;
		}
	}

	void showSecondConnect()
	{
		secondConnectText.gameObject.SetActive(true);
		secondConnectButton.show((bool r) =>
		{
			// Restarting timer opens a fresh 25-second window while the system settings are shown.
			timer = Time.realtimeSinceStartup;
			launchSettings();
		});
	}

	void moveon()
	{
		BlingMaster.PlayBling("CheckingReverse");
		VideoService.EnableSensorData();

		if (version_callback != null)
		{
			ServerService.Cancel(version_callback);
			version_callback = null;
		}
	}

	void movetoupdate()
	{
		if (version_callback != null)
		{
			ServerService.Cancel(version_callback);
			version_callback = null;
		}

		needsUpdateCanvas.SetActive(true);
		TimerService.Add(0.25f, (bool r)=>
		{
			needsUpdateButton.show((bool r2) =>
			{
				if( power_callback != null )
				{
					ServerService.Cancel(power_callback);
					power_callback = null;
				}
				SceneService.LoadScene("firmware");
			});
		});
	}

	void checkfirmware()
	{
		timer = 0;
		RobotDeviceCommand.RequestVersion();
		// Replies shorter than 12 bytes are ignored; bytes 6 to 11 hold the six version fields.
		version_callback = ServerService.Receive(510, string.Empty, (ServerService.Callback c) =>
		{
			if (c.buffer == null || c.buffer.Length < 12)
			{
				return;
			}
			int[] t = new int[6];
			Debug.Log("GOT version");
			for (int i = 0; i < 6; i++)
			{
				t[i] = c.buffer[6 + i];
			}

			// Any one field below its minimum sends the user to the update screen.
			if (t[0] < 24 || t[1] < 30 || t[2] < 26 || t[3] < 5 || t[4] < 3 || t[5] < 9)
			{
				// move to firmware update screen
				movetoupdate();
			}
			else
			{
				moveon();
			}
		});
	}

	void requestSavedNetworks()
	{
		got_503 = false;
		RobotDeviceCommand.SavedNetworks();
		// Resends every 3 seconds until the 503 handler sets got_503.
		TimerService.Add(3.0f, (bool ts) =>
		{
			if (!got_503)
			{
				requestSavedNetworks();
			}
		});
	}

	void gotConnection()
	{
		Debug.Log("Console Scene got a connection");
		timer = 0;
		searchtext.color = foundColor;
		searchTextLocal.text = foundText;
		ServerService.Cancel(cb);
		cb = null;

		TimerService.Add(2, (bool tr) =>
		{
			requestSavedNetworks();
		});
	}

	void waitForAConnection()
	{
		NetworkService.BroadcastAdd(ProfileService.TrooperNumber);
		NetworkService.Broadcast(true);
		cb = ServerService.Receive(2, string.Empty, (ServerService.Callback c) =>
		{
		});
	}

	void callbacks()
	{
		// saved networks
		cb2 = ServerService.Receive(503, string.Empty, (ServerService.Callback c) =>
		{
			if (c.buffer == null || c.buffer.Length < 6)
			{
				return;
			}
			// The first four bytes give the total message length, which must cover the 6-byte
			// header and must not exceed the buffer.
			uint rawLength = BitConverter.ToUInt32(c.buffer, 0);
			if (rawLength < 6 || rawLength > (uint)c.buffer.Length)
			{
				return;
			}
			got_503 = true;
			int dataLength = (int)rawLength;
			// Example: a length of 20 copies the 14 payload bytes after the header into a 15-byte
			// array whose last byte is zero.
			byte[] objectOut = new byte[( dataLength - 6 )+ 1];

			Array.Copy(c.buffer, 6, objectOut, 0, dataLength - 6);
			objectOut[dataLength - 6] = 0;
			string str = Encoding.UTF8.GetString(objectOut);

			ProfileService.ParseNetworks( str );

			Debug.Log(str);

			checkfirmware();
			// The listener cancels itself, so the networks are parsed and the firmware check is
			// started only once.
			ServerService.Cancel(cb2);
			cb2 = null;
		});
	}

	void launchSettings()
	{
		Debug.Log("Launching Settings ");

		// In the editor only Windows opens a settings page; on a device the Android Wi-Fi settings
		// screen opens.
		if (Application.isEditor)
		{
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				Application.OpenURL("ms-settings:network-wifi");
			}
			else
			{
			}
		}
		else
		{
			AGSettings.OpenSettingsScreen("android.settings.WIFI_SETTINGS");
		}
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (Application.isEditor && SceneService.Previous() == string.Empty && focus_count == 0)
		{
			focus_count++;
		}
		else
		{
			if (focusStatus)
			{
			}
		}
	}
}
