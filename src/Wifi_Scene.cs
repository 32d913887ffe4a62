/*
 * Wi-Fi setup screen that talks to the robot through ClientService. About 2 seconds after the
 * first frame it sends a byte-order message, stores the reply's trooper number, then requests the
 * network list, which fills the WifiList rows and the first time shows the direct-connect button.
 * Tapping a row fills the SSID field; once the SSID is valid the send button pulses and saves SSID
 * and password, after which the client disconnects and the search scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;

public class Wifi_Scene : MonoBehaviour {

    public InputField ssidField;
    public InputField paswordField;
    public SimpleButton refreshButton;
    public SimpleButton continueButton;
    public GlobalButton directConnectButton;
    bool save_disabled = true;
    public string ssid_default = string.Empty;
    public string ssid_pw_default = string.Empty;
    public string[] testItems;

    /// <summary>
    /// Message codes for ClientService.Send; DIRECT_CONNECT matches the console test scene's value.
    /// </summary>
    ushort NETWORK_LIST = 500;
    ushort DISCONNECT = 501;
    ushort ADD_NETWORK = 502;
   ushort DIRECT_CONNECT = 504;
    bool has_network_list = false;
    bool no_networks = false;
    float timer;
    enum State { IDLE, COULD_NOT_CONNECT, CONNECTING, CONNECTED };
    State state = State.IDLE;
    public bool sendOne = false;
    public SendOrderButton sendbutton;
    bool got_list_once = false;
    byte BYTE_ORDER = 10;


    byte LITTLE_ENDIAN = 0;
    byte BIG_ENDIAN = 1;
    // Use this for initialization
    void Start () {
        ssidField.text = string.Empty;
        paswordField.text = string.Empty;
        checkSaveButton();
        showButtons();
    }

    // Update is called once per frame
    void Update () {
        // try to connect once to the server...
        if (!has_network_list) {
            // The flag is set before the delayed send, so Update starts only one byte-order
            // exchange on its own; setting sendOne starts another.
            has_network_list = true;
            sendByteOrder();
        }
        // After a failed connect, waits 6 seconds and retries only if the client is still
        // disconnected.
        if (state == State.COULD_NOT_CONNECT && Time.realtimeSinceStartup - timer > 6) {

            if (!ClientService.IsConnected) {
                state = State.IDLE;
                connect();
            } else {
                state = State.IDLE;
            }
        }
        checkSaveButton();

        if(sendOne) {
            sendOne = false;
            sendByteOrder();
        }
    }

    void showDirectButton() {
       directConnectButton.show(delegate (bool r) {
          byte[] data = { 1 };
          ClientService.Send(DIRECT_CONNECT, data, delegate (byte[] b) {
             Debug.Log("DirectConnect sent");
             ClientService.Disconnect();
             NetworkService.Broadcast(true);
             SceneService.LoadScene("search");
          }, false);
       });
    }
    void showButtons() {
        sendbutton.show(delegate(bool r) {
            if (!save_disabled) {
                save();
            }
        });
    }

    public void tappedBack() {
        string p = SceneService.Previous();
        if (string.IsNullOrEmpty(p))
            return;
        SceneService.LoadScene(p);
    }

    bool validate() {
        // Requires at least two characters; the password is not checked.
        return ssidField.text.Length > 1;
    }

    void checkSaveButton() {
        bool valid = validate();
        // Acts only when validity changes, so pulse and unpulse fire once per transition rather
        // than every frame.
        if (valid && save_disabled) {
            save_disabled = false;
            sendbutton.pulse();
        } else if (!valid && !save_disabled) {
            save_disabled = true;
            sendbutton.unpulse();
        }

    }

    public void networklist(string list) {
        string[] items;
        // An empty reply becomes one localized placeholder row, and no_networks makes
        // NetworkSelected ignore taps so the placeholder never fills the SSID field.
        if (list == null || list.Length == 0) {
            no_networks = true;
            items = new string[1];
            items[0] = LocalService.Text("NO NETWORKS FOUND");
        } else {
            items = list.Split('\n');
            no_networks = false;
        }
        SetWifiList(items);
        refreshButton.enable(true);
        BlingMaster.PlayBling("FadeinRefreshButton");
    }

   void sendByteOrder() {
      TimerService.Add(2.0f, delegate (bool r) {
         _sendByteOrder();
      });
   }
   void _sendByteOrder() {
      byte endian;
      if (BitConverter.IsLittleEndian) {
         endian = LITTLE_ENDIAN;
      }else {
         endian = BIG_ENDIAN;
      }
      byte[] data = { 6, 00, 00, 00, BYTE_ORDER, endian};
      Debug.Log("Sending Raw Data for Byte Order");
      ClientService.SendRaw(data, delegate (byte[] b) {
         // Shorter replies skip the trooper number but still go on to request the network list.
         if (b.Length >= 8) {
            // Each byte prints as two hex digits, e.g. 0x0A and 0x3F give "0A3F".
            string trooper = string.Format("{0:X2}{1:X2}", b[6], b[7]);
            Debug.Log("trooper number " + trooper + "from  from byte order ");
            ProfileService.TrooperNumber = trooper;
         }
         refreshNetworkList();
      }, false);
   }
   void refreshNetworkList() {
        refreshButton.enable(false);
        BlingMaster.PlayBling("FadeoutRefreshButton");
        byte[] data = { 0, 0, 0, 0 };
        Debug.Log("Sending Request for Network List");
      ClientService.Send(NETWORK_LIST, data, delegate (byte[] b) {
         // The first 4 bytes are read as a length in machine byte order and the text starts at
         // offset 6; e.g. a 20-byte reply with size 20 gives 14 text bytes, a size above b.Length
         // is clamped to it, and a reply under 4 bytes yields an empty list.
         uint size = b.Length >= 4 ? BitConverter.ToUInt32(b, 0) : 0;
         Debug.Log("got response from Network  list");
         int end = (int)Math.Min(size, (uint)b.Length);
         int length = Math.Max(end - 6, 0);
         byte[] payload = new byte[length];
         if (length > 0) {
            Array.Copy(b, 6, payload, 0, length);
         }
         string list = System.Text.Encoding.UTF8.GetString(payload);
         networklist(list);
         // The direct-connect button is set up only after the first list arrives, not on later
         // refreshes.
         if (!got_list_once) {
            showDirectButton();
            got_list_once = true;
         }
      }, false);
   }

   void netlistNoConnect() {
      refreshButton.enable(true);
      BlingMaster.PlayBling("FadeinRefreshButton");
   }

   void connect() {
        // An existing connection goes straight to the list request; a new one first redoes the
        // byte-order exchange.
        if (ClientService.IsConnected) {
         refreshNetworkList();
        } else {
            state = State.CONNECTING;
            ClientService.Connect(delegate (bool r) {
                if (r) {
                    state = State.CONNECTED;
                    Debug.Log("connected");
               sendByteOrder();
               timer = Time.realtimeSinceStartup;
            } else {
                    Debug.Log("could not connect");
                    state = State.COULD_NOT_CONNECT;
                    timer = Time.realtimeSinceStartup;
                }
            });
        }
    }

    /// <summary>
    /// Receives the SendMessage from WifiList.Select carrying the tapped row's text.
    /// </summary>
    public void NetworkSelected(string ssid_name) {
        if(!no_networks) {
            ssidField.text = ssid_name;
        }
    }

    void SetWifiList(string[] items) {
        // GameObject.Find looks up an active object by name on each call, so the scene needs an
        // active object named WifiList holding the component.
        var go = GameObject.Find("WifiList");
        WifiList wl = go.GetComponent<WifiList>();
        wl.Reset(items);
    }

    public void refresh() {
        refreshNetworkList();
    }
    //  save the ssid and password
    public void save() {
        string ssid = ssidField.text;

        string data = ssidField.text + "\n" + paswordField.text;
        // encoder type
        byte[] w = System.Text.Encoding.Default.GetBytes(data);
        int size2 = w.Length + 1;
        // Payload is SSID, newline, password, then a 0 byte; e.g. SSID "ab" and password "cd" give
        // 5 encoded bytes plus the terminator, 6 in all.
        byte[] data1 = new byte[w.Length + 1];

        Array.Copy(w, data1, w.Length);
        data1[w.Length] = 0;

        Debug.Log("Sending Request to add network " + ssid);
      // After the reply the client disconnects and broadcasting restarts before the search scene
      // loads.
      ClientService.Send(ADD_NETWORK, data1, delegate (byte[] b) {
         Debug.Log("got response from Add network");
         ClientService.Disconnect();
         NetworkService.Broadcast(true);
         SceneService.LoadScene("search");
      }, false);
    }
}
