/*
 * Drives the Wi-Fi selection flow on the robot client. Entering the list state shows the
 * NETWORK_LIST container, and requestNetlist fills the list box from the UTF-8 text that follows a
 * 6-byte reply header. connect sends a raw byte-order message and stores a serial from its reply,
 * then sends ADD_NETWORK with the chosen SSID and password. On that reply the client disconnects
 * and connected is set, which WifiSelectConnectedAIDecision reports. aiActive stays false while a
 * request is waiting for its reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalleRia;

public class WifiSelectAIController : ConnectivityAIStateController
{
    public bool netlist_received;
    public bool netlist_requested;
    public bool connecting;
    public bool connected;

    /// <summary>
    /// Message ids passed to ClientService.Send.
    /// </summary>
    ushort NETWORK_LIST = 500;
    ushort DISCONNECT = 501;
    ushort ADD_NETWORK = 502;
    ushort DIRECT_CONNECT = 504;

	byte BYTE_ORDER = 10;
	byte LITTLE_ENDIAN = 0;
	byte BIG_ENDIAN = 1;

    public CoreUIBase listbox;
    public CoreUIBase continue_button;

    public override void update() {
        timer += Time.deltaTime;
    }

    public override void StartUpAI(List<UIContainer> containers_) {
        base.StartUpAI(containers_);
        netlist_received = false;
        netlist_requested = false;
        connecting = false;
        connected = false;
        current_container.transitionOn(null);
    }

    protected override void playTransitionSound() {
        audioplayer.Play(0);
    }

    protected override void Done() {
        base.Done();
    }

    protected override bool create() {
        if (base.create()) {
            return true;
        }

        return false;
    }

    public override void TransitionToState(AI_State nextState) {
        // Each named state either shows the list and resets the list flags, hands off to
        // "SearchRobotWifi" through Next and Done, or shows the password container.
        if (nextState != remainState) {
            if (nextState is AIConnectivityState) {
                currentState = nextState as AI_State;
                create();
                if (currentState.name == "WifiSelectListState") {
                    current_container.transitionOn("NETWORK_LIST");
                    // The CONTINUE and NETWORK_LIST references are refreshed each time this state
                    // is entered.
                    continue_button = current_container.find("CONTINUE");
                    listbox = current_container.find("NETWORK_LIST");
                    netlist_received = false;
                    netlist_requested = false;
                }
                else if (currentState.name == "WifiSelectGotoSearchState") {
                    Next = "SearchRobotWifi";
                    Done();
                }
                else if (currentState.name == "WifiSelectPasswordState") {
                    current_container.transitionOn(null);
                }
            }
            else {
                Debug.LogError("WifiSelectAIContoller state ! AIConnectivityState");
            }
        }
    }

	void sendByteOrder() {
	
		bool little_endian = System.BitConverter.IsLittleEndian;
		byte endian = little_endian ? LITTLE_ENDIAN : BIG_ENDIAN;
		// The first four bytes read as 6 in little-endian order, which matches the array's length;
		// then come the BYTE_ORDER code and the endian flag.
		byte[] data = new byte[] { 6, 0, 0, 0, BYTE_ORDER, endian };
		Debug.Log("Sending Raw Data for Byte Order");
		
		ClientService.SendRaw(data, delegate(byte[] b) {
			// Bytes 6 and 7 form the serial; each becomes two hex digits, so 0x0A and 0xFF
			// give "0AFF".
			if (b != null && b.Length >= 8) {
				string string_of_numbers = string.Format("{0:X2}{1:X2}", b[6], b[7]);
				Debug.Log("trooper number " + string_of_numbers + "from  from byte order " );
				ProfileService.TrooperNumber = string_of_numbers;
			}
			else {
				Debug.LogError("Byte order response too short");
			}
			// _connect runs after every reply, even a short or null one, so the network is still
			// added when no serial was read.
			_connect();
		}, false);
	}
	
	//step 1: byteorder --> 2: connect
    public void connect () {
        connecting = true;
        aiActive = false;
		sendByteOrder();
    }
	void _connect() {
		// The SSID is the list box's props.key2, set when a row is tapped. The password is the
		// PASSWORD element's props.key3.
		var network_data = find("WifiSelectSSID", "NETWORK_LIST");
		string ssid = network_data.props.key2;

		network_data = find("WifiSelectPassword", "PASSWORD");
		string passwd = network_data.props.key3;

		string s = ssid + '\n' + passwd;

        // The text is encoded with the platform default encoding and ends with a zero byte;
        // "Home\npw" becomes 7 bytes plus the 0, 8 in all.
        byte[] data0 = Encoding.Default.GetBytes(s);
        int size = data0.Length + 1;
        byte[] data = new byte[data0.Length + 1];
        System.Array.Copy(data0, data, data0.Length);
        data[data0.Length] = 0;

        Debug.Log("Sending Request to add network " + ssid);

        aiActive = false;

        navigationState.adding_network = true;
        navigationState.ssid = ssid;
        navigationState.password = passwd;

        ClientService.Send(ADD_NETWORK, data, delegate(byte[] data_) {
            Debug.Log("got response from Add network");
            // connected is set only after this reply, so the decision asset cannot see it before
            // the add request is answered.
            ClientService.Disconnect();
            connected = true;
            aiActive = true;
        }, false);
	}

    void refreshButtonOn() {
        var container = current_container.find("REFRESH");

        if (container != null) {
            container.transitionOn();
        }
    }

    void refreshButtonOff() {
        var container = current_container.find("REFRESH");

        if (container != null) {
            container.transitionOff();
        }
    }

    public void requestNetlist() {
        byte[] data = new byte[4];
        data[0] = 0;
        data[1] = 0;
        data[2] = 0;
        data[3] = 0;

        Debug.Log("Sending Request for Network List");

        aiActive = false;

        // The refresh button stays hidden while the request is pending and comes back when the
        // reply arrives.
        refreshButtonOff();

        ClientService.Send(NETWORK_LIST, data, delegate(byte[] data_) {
            int received = data_ != null ? data_.Length : 0;
            // The first four bytes are read as an unsigned length in the machine's byte order and
            // capped at the number of bytes received; if 50 is declared and 40 arrive, 40 is used.
            long declared = received >= 4 ? BitConverter.ToUInt32(data_, 0) : 0;
            int size = (int)Math.Min(declared, (long)received);

            Debug.Log("got response from Network  list");

            // The first 6 bytes are skipped: a size of 40 leaves 34 bytes of text, and a size of 6
            // or less gives an empty string. listbox.replace still turns an empty string into one
            // blank row.
            int payload_length = Math.Max(size - 6, 0);
            byte[] payload = new byte[payload_length];
            if (payload_length > 0) {
                System.Array.Copy(data_, 6, payload, 0, payload_length);
            }

            string string_of_networks = Encoding.UTF8.GetString(payload); 

            listbox.props.key3 = string_of_networks;
            listbox.replace();

            aiActive = true;
            netlist_received = true;
            refreshButtonOn();
        }, false);
    }
}
