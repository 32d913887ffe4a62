/*
 * Gets the phone onto the robot's direct network and then hands off to search. It opens the Wi-Fi
 * settings, waits for a direct connection and connects the client. On the user's tap it sends a
 * byte-order message, a network-list request and a direct-connect request, each started from the
 * previous reply's callback. Only WAIT_FOR_IP makes Update poll, and that state is entered from
 * IDLE by the timer in Start or after focus returns. Failure paths end in the connectfailed scene.
 */
using UnityEngine;
using ZalleRia;
using DeadMosquito.AndroidGoodies;


public class ConsoleConnected_Scene : MonoBehaviour {

	public GlobalButton connectButton;
	public GlobalTickerText title;
	public GlobalTickerText c1;
	public GlobalTickerText c2;
	public GlobalTickerText c3;

        
    private ConsoleConnected_Scene.State state;
    private byte LITTLE_ENDIAN = 0;
    private ushort DIRECT_CONNECT = 504;
    private ushort NETWORK_LIST = 500;
    private ushort DISCONNECT = 501;
    private ushort ADD_NETWORK = 502;
    private byte BYTE_ORDER = 10;
    private byte BIG_ENDIAN = 1;

    private int focus_count = 0;
    private int connect_count = 0;
    private bool buttons_shown = false;
    /// <summary>
    /// Holds realtimeSinceStartup from when WAIT_FOR_IP began; the 25-second give-up is measured
    /// from it.
    /// </summary>
    private float timer;

    // Use this for initialization
    void Start () 
    {

        TimerService.Add(0.5f, (bool r) => {
            launchSettings();

            // Acts only from IDLE, so if a regained focus already started the wait, this timer
            // does nothing.
            TimerService.Add(5f, (bool r2) => {
                if (state == State.IDLE)
                {
                    state = State.WAIT_FOR_IP;
                    timer = Time.realtimeSinceStartup;
                }
            });
        });
    }

    // Update is called once per frame
    void Update () 
    {
        if (state == State.WAIT_FOR_IP)
        {
            checkForIPAddressFromRobot();
        }
    }

    private void launchSettings()
	{
    
		Debug.Log("Launching Settings ");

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
			DeadMosquito.AndroidGoodies.AGSettings.OpenSettingsScreen("android.settings.WIFI_SETTINGS");
		}
	}

    private void OnApplicationFocus(bool focusStatus)
    {
		if(focusStatus)
        {
            // Each regained focus tries to start the wait two seconds later, but only from IDLE,
            // so the wait starts at most once.
            TimerService.Add(2f, (bool r) => {
                if (state == State.IDLE)
                {
                    state = State.WAIT_FOR_IP;
                    timer = Time.realtimeSinceStartup;
                }
            });
        }
    }

    private void refreshNetworkList()
    {
        byte[] buf = new byte[4];
        buf[0] = 0;
        buf[1] = 0;
        buf[2] = 0;
        buf[3] = 0;

        Debug.Log("Sending Request for Network List");

        // The network-list reply triggers the direct-connect request.
        ClientService.Send(NETWORK_LIST, buf, (byte[] b) => {
            sendDirectConnect();
        }
        , false);
    }

    private void sendByteOrder()
    {
        TimerService.Add(2f, (bool r) => { 
            _sendByteOrder();

        });
    }

    private void _sendByteOrder()
    {
        bool isLittleEndian = System.BitConverter.IsLittleEndian;
        // Reports this device's byte order: LITTLE_ENDIAN on a little-endian device, otherwise
        // BIG_ENDIAN.
        byte order = isLittleEndian ? LITTLE_ENDIAN : BIG_ENDIAN;

        byte[] buf = new byte[6];
        // The first four bytes hold the total length, 6, which matches the buffer; the BYTE_ORDER
        // marker and the order byte follow.
        buf[0] = 6;
        buf[1] = 0;
        buf[2] = 0;
        buf[3] = 0;

        buf[4] = BYTE_ORDER;
        buf[5] = order;

        Debug.Log("Sending Raw Data for Byte Order");
        ClientService.SendRaw(buf, (byte[] b) => {

            int n41 = b[6];
            int n42 = b[7];

            // Each byte is two hex digits, e.g. 5 gives "05".
            string serial_string = string.Format("{0:X2}{1:X2}", n41, n42);
            Debug.Log("trooper number " + serial_string + "from  from byte order ");
            // Stores four hex characters; for example, bytes 26 and 5 give "1A05".
            ProfileService.TrooperNumber = serial_string;

            refreshNetworkList();

        }, false);
    }

    private void getNetworkList()
    {
        state = State.NETWORK_LIST;
        sendByteOrder();


    }

    private void sendDirectConnect()
    {

        byte[] buf = new byte[1];
        buf[0] = 1;

        // The robot's reply ends this scene: the client disconnects, broadcasting is switched on
        // and search loads.
        ClientService.Send(DIRECT_CONNECT, buf, (byte[] b) => {
            Debug.Log("DirectConnect sent");
            ClientService.Disconnect();
            NetworkService.Broadcast(true);
            SceneService.LoadScene("search");
        }, false);
    }

    private void showButtons()
    {
        // connect can run again while the client is already connected, so this guard keeps the
        // text and the button from being set up twice.
        if (buttons_shown)
        {
            return;
        }

        buttons_shown = true;

        title.assemble("ROBOT_IS_CONNECTED_TITLE", false);
        c1.assemble("ROBOT_IS_CONNECTED_1", false);
        c2.assemble("ROBOT_IS_CONNECTED_2", false);
        c3.assemble("ROBOT_IS_CONNECTED_3", false);

        TimerService.Add(2f, (bool r) => {

            connectButton.show((bool r2) =>
            {
                getNetworkList();
            });

        });
    }

    private void checkForIPAddressFromRobot()
    {
        // Polled each frame in WAIT_FOR_IP; if the client is already connected, connect leaves the
        // state unchanged, so this keeps calling it.
        if (VideoService.IsDirectlyConnected)
        {
            connect();
        }
        else if (Time.realtimeSinceStartup - timer > 25f)
        {
            title.assemble("ROBOT_IS_NOT_CONNECTED_TITLE", false);
            state = State.COULD_NOT_CONNECT;
            TimerService.Add(2f, (bool r2) => {
                SceneService.LoadScene("connectfailed");
            });
        }
    }

    private void connect() // could be done multiple times
    {
        connect_count++;

        if (ClientService.IsConnected)
        {
            showButtons();
        }
        else
        {
            // Leaving WAIT_FOR_IP stops Update from starting another attempt while this one runs.
            state = State.CONNECTING;

            ClientService.Connect((bool r) => {

                if (r == true)
                {
                    state = State.CONNECTED;
                    Debug.Log("connected");
                    showButtons();
                }
                else
                {
                    Debug.Log("could not connect");
                    state = State.COULD_NOT_CONNECT;

                    // connect_count counts calls, so there are at most five attempts; the fifth
                    // failure (count 5) leads to connectfailed.
                    if (connect_count < 5)
                    {
                        TimerService.Add(2f, (bool r2) => {
                            connect();
                        });
                    }
                    else
                    {
                        title.assemble("ROBOT_IS_NOT_CONNECTED_TITLE", false);

                        TimerService.Add(2f, (bool r2) => {
                            SceneService.LoadScene("connectfailed");
                        });
                    }
                }
            });
        } // isconnected
    }

    private enum State
    {
        IDLE = 0,
        COULD_NOT_CONNECT,
        CONNECTING,
        CONNECTED,
        WAIT_FOR_IP,
        NETWORK_LIST

    }

}
