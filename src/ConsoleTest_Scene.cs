/*
 * Runs a connection test as a state machine: the setup button opens Wi-Fi settings and waits for
 * an IP from the robot, then a client socket connects, then a direct-connect button sends a
 * request and waits for an incoming server connection. Update polls every 2 seconds of real time
 * against timer, and callbacks move state forward. retry_count is shared by all phases, so each
 * phase resets it to 0 before the next one counts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ZalleRia;

public class ConsoleTest_Scene : MonoBehaviour {
   
   public LongButton connectSetupButton;
   public Text connectSetupText;
   public LongButton directButton;
   State state = State.IDLE;
   float timer;
   int retry_count = 0;
   /// <summary>
   /// Message code sent with the direct-connect request; the Wi-Fi scene uses the same value.
   /// </summary>
   ushort DIRECT_CONNECT = 504;
   private enum State : int
   {
      IDLE,
      SETUP_LOOK_IP,
      SETUP_CONNECTING,
      SETUP_CONECTED,
      SETUP_CONNECT_RETRY,
      DIRECT_CONNECT_SENT,
      DIRECT_CONNECT_ACK,
      DIRECT_RECONNECT,
      DIRECTLY_CONNECTED
   }
   // Use this for initialization
   void Start () {
      showButtons();
      String ip = VideoService.IPAddress;
   }
   
   // Update is called once per frame
   void Update () {
      // realtimeSinceStartup ignores Time.timeScale, so polling continues while paused. The IP
      // wait gives up on the 11th failed check, about 22 seconds after the tap.
      if(state == State.SETUP_LOOK_IP && Time.realtimeSinceStartup - timer > 2) {
         if (VideoService.IsDirectlyConnected) {
            retry_count = 0;
            connect();
         } else {
            timer = Time.realtimeSinceStartup;
            retry_count ++;
            if(retry_count > 10) {
               connectSetupText.text = "No IP from robot.. giving up";
               showSetupConnect();
               retry_count = 0;
               state = State.IDLE;
            }
         }
      } else if(state == State.SETUP_CONNECT_RETRY && Time.realtimeSinceStartup - timer > 2) {
         connect();
      } else if(state == State.DIRECT_CONNECT_ACK && Time.realtimeSinceStartup - timer > 2) {
         checkDirectMode();
      } else if(state == State.DIRECT_RECONNECT && Time.realtimeSinceStartup - timer > 2) {
         if (VideoService.IsDirectlyConnected) {
            checkDirectMode();
         }
      }
   }

   void showSetupConnect() {
      connectSetupButton.show(delegate(bool r) {
         state = State.SETUP_LOOK_IP;
         timer = Time.realtimeSinceStartup;
         connectSetupText.text = "Looking for IP from robot";
         launchSettings();
      });
   
   }

   void showDirectButton() {
      directButton.show(delegate(bool r) {
         connectSetupText.text = "Sent Direct Connect";
         byte[] data = { 1 };
         state = State.DIRECT_CONNECT_SENT;
         // On reply the client disconnects and broadcasting restarts, then Update polls
         // checkDirectMode in the ACK state.
         ClientService.Send(DIRECT_CONNECT, data, delegate(byte[] b) {
            timer = Time.realtimeSinceStartup;
            state = State.DIRECT_CONNECT_ACK;
            retry_count = 0;
            ClientService.Disconnect();
            NetworkService.Broadcast(true);
         }, false);
      });
   }

   void showButtons() {
      showSetupConnect();
   }

   void checkDirectMode() {
      if(ServerService.ConnectionCount > 0) {
         connectSetupText.text = "We are Directly Connected";
         state = State.DIRECTLY_CONNECTED;
      } else if(VideoService.IsDirectlyConnected) {
         retry_count = 0;
      } else {
         retry_count ++;
         // Seven checks in a row with no link (about 14 seconds) move to DIRECT_RECONNECT and
         // reopen Wi-Fi settings; Update then polls only while VideoService reports a direct link.
         if(retry_count > 6){
            /// restart the test
            state = State.DIRECT_RECONNECT;
            retry_count = 0;
            launchSettings();
         }
      }
      timer = Time.realtimeSinceStartup;
   }
   void connect() {
      // Only the first attempt sets this text; on retries the failure message from the callback
      // stays visible.
      if(retry_count == 0) {
         connectSetupText.text = "Have IP from robot connecting...";
      }
      state = State.SETUP_CONNECTING;
      ClientService.Connect( delegate(bool r) {
         if (r) {
            state = State.SETUP_CONECTED;
            Debug.Log("connected");
            connectSetupText.text = "SOCKET Connected";
            showDirectButton();
         } else {
            retry_count ++;
            // Gives up after the sixth failed connect; earlier failures wait 2 seconds in
            // SETUP_CONNECT_RETRY before Update calls connect again.
            if(retry_count > 5) {
               showSetupConnect();
               connectSetupText.text = "stopped trying after " + retry_count+" tries.";
               retry_count = 0;
               state = State.IDLE;
            } else {
               connectSetupText.text = "Could not connected retrying (" + retry_count+")...";
               state = State.SETUP_CONNECT_RETRY;
               timer = Time.realtimeSinceStartup;
            }
         }
      });
   }


   void launchSettings() {
      Debug.Log("Launching Settings ");
      // In the editor on Windows the Wi-Fi page of the Settings app opens by URI; a built player
      // opens the Android Wi-Fi settings screen.
      if(Application.isEditor) {
         if(Application.platform == RuntimePlatform.WindowsEditor) {
            Application.OpenURL("ms-settings:network-wifi");
         } else {
         }
      } else {
         DeadMosquito.AndroidGoodies.AGSettings.OpenSettingsScreen("android.settings.WIFI_SETTINGS");
      }
   }
}
