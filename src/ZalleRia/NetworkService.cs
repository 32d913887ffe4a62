/*
 * Keeps one persistent network root. The first instance survives scene loads and sets up the
 * client, server and broadcast services in that order. It also keeps the screen awake and fetches
 * an Android plugin object, while later copies destroy their whole GameObject. Static members
 * route to that instance or to the plugin, so they need Awake to have run first. Quitting closes
 * every server connection and restores the system sleep setting.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Linq;

namespace ZalleRia {
    	[RequireComponent(typeof(BroadcastService), typeof(ServerService), typeof(RobotService))]
    	[RequireComponent(typeof(LobbyService), typeof(GameServer), typeof(GameClient))]
		[RequireComponent(typeof(ClientService))]
	public class NetworkService : MonoBehaviour {
		[SerializeField]
		private IntRefrence broadcast_port;
		[SerializeField]
		private StringReference robot_label;
		[SerializeField]
		private StringReference app_name;
		[SerializeField]
		private StringReference app_guid;
		[SerializeField]
		private BroadcastService broadcastservice;
		[SerializeField]
		private ServerService server;
		[SerializeField]
		private RobotService robotservice;
		[SerializeField]
		private LobbyService lobbyservice;
		[SerializeField]
		private GameServer gameserver;
		[SerializeField]
		private GameClient gameclient;
			[SerializeField]
			private ClientService client;
		static NetworkService instance = null;
		/// <summary>
		/// Filled in by init and read by IPAddress.
		/// </summary>
		static AndroidJavaObject pluginInstance = null;

		private void Awake() {
			if (instance == null) {
				instance = this;
				DontDestroyOnLoad(gameObject);
				init ();
			} else
				Destroy(gameObject);
		}

		private void init() {
			client.init ();
			server.init ();
			broadcastservice.init();
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			AndroidJavaClass jc = new AndroidJavaClass("com.plugintest.exampledev.myhelloworldplugin.PluginHelloWorld");
			jc.CallStatic("Initialize");

			pluginInstance = jc.GetStatic<AndroidJavaObject>("Instance");
		}

		private void Start() {
		}

		private void Update() {
		}

		private void OnApplicationQuit() {
			// An empty id matches every connection, so all of them are closed.
			ServerService.Close(string.Empty);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		/// <summary>
		/// Returns the first IPv4 address whose first number is 10 or 192; failing that, it returns
		/// the last IPv4 address seen, or an empty string when there is none.
		/// </summary>
		public static string GetLocalIPAddress()
		{
			var host = Dns.GetHostEntry(Dns.GetHostName());
			string ipaddy = string.Empty;
			foreach (var ip in host.AddressList)
			{
				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					string[] ar = ip.ToString().Split('.');

					ipaddy = ip.ToString();

					if ((ar[0] == "10")|| (ar[0] == "192")) {
					return ipaddy;
					}
				}
			}
			return ipaddy;
		}
			static byte[] ipaddress_buffer = new byte[48];

		public static string IPAddress
		{
			get {
				// The count returned by the plugin bounds how many entry strings are read.
				int c = pluginInstance.Call<int>("isConected"); // checked wifi status

				for (int i = 0;i < c;i++) {
					string s = pluginInstance.Call<string>("GetStringAt",i);
					// Only an entry naming wlan0 with exactly three dots is parsed. From a string
					// shaped prefix/address(wlan0), splitting at ')', then '/', then '(' leaves
					// the bare address.
					if (s.Contains("(wlan0)")) {
						if (s.Count(x => x == '.') == 3) {
							string[] sub_strings = s.Split (')');
							string[] addr_strings = sub_strings[0].Split ('/');
							string[] clean_ip_address = addr_strings[1].Split ('(');
							Debug.Log ("WIFI: " + clean_ip_address[0]);
							return clean_ip_address[0];
						}
					}
				}
				// Returned when no entry matches.
				return "0.0.0.0";
			}
		}

		public static void BroadcastClear() {
			instance.broadcastservice.clear();
		}

		public static void BroadcastAdd(string robot_number) {
			instance.broadcastservice.add(robot_number);
		}

		public static void Broadcast(bool on) {
			if (on)
				instance.broadcastservice.on();
			else
				instance.broadcastservice.off();
		}

		public static bool Broadcasting {
			get { return BroadcastService.Active; }
		}

		public static string RobotLabel {
			get { return instance.robot_label.Value; }
		}

		public static string AppName {
			get { return instance.app_name.Value; }
		}

		public static string AppGUID {
			get { return instance.app_guid.Value; }
		}

		public static int BroadcastPort {
			get { return instance.broadcast_port.Value; }
		}

		public static void LaunchWiFiSettings() {
		    Debug.Log("Launching Settings ");
		    // In the editor only Windows opens its Wi-Fi settings page; other editors just log.
		    if (Application.isEditor) 
		    { 
		        if (Application.platform == RuntimePlatform.WindowsEditor) {
		          Application.OpenURL("ms-settings:network-wifi");
		        }
		    }
		    else
		    {
		         DeadMosquito.AndroidGoodies.AGSettings.OpenSettingsScreen("android.settings.WIFI_SETTINGS");
		    }
		}
	}

}
