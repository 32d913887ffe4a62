/*
 * Drives the firmware update screen. It reads locally stored firmware files, asks the cloud for
 * current versions and asks the robot for its installed ones. When any module is behind, it
 * downloads every module and then uploads each one to the robot in order. Update runs the steps:
 * it starts the cloud check once, requests robot versions when a connection appears, and calls
 * checkNeeds once both sets of versions have arrived. Downloads and uploads each run as a chain of
 * callbacks over the module list. The last upload is followed by a finishing packet, a closed
 * connection and a delayed button back to the search scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ZalleRia;
using SimpleJSON;

public class Firmware_Scene : MonoBehaviour {

	public LongButton downloadCloudButton;
	public LongButton uploadRobotButton;
	public GlobalButton backButton;
	bool connected;

	public Localize helpText;
	public Text versionText;

	/// <summary>
	/// Each value is the index into modules and meters and also the upload type byte sent for that
	/// module; COUNT is the number of modules.
	/// </summary>
	enum Modules
	{
		WIFI,
		M4,
		MOTOR,
		KEYWORD,
		AUDIO,
		ACTION,
		COUNT
	}

	List<FirmwareItem> modules = new List<FirmwareItem>();

	string[] files;
	public DownloadMeter[] meters;

	/// <summary>
	/// Position in the upload chain, advanced in each upload callback.
	/// </summary>
	int upload_index = 0;

	int current_download = 0;
	ZalleRia.ServerService.Callback version_callback;
	bool robot_connected = false;
	bool uploading;

	public GameObject doneCanvas;

	public LongButton doneCanvasButton;

	bool got_cloud_version;
	bool got_robot_version;

	/// <summary>
	/// Makes checkNeeds run at most once per scene.
	/// </summary>
	bool has_checked_needs;

	// Use this for initialization
	void Start () {
		doneCanvas.SetActive (false);

		VideoService.DisableSensorData();

		ZalleRia.NetworkService.Broadcast(false);

		connected = false;

		// Modules are added in enum order, so modules[i] matches Modules value i and meters[i].
		modules.Add(
			new FirmwareItem("wifi_", "Wi-Fi", meters[(int)Modules.WIFI],(byte)Modules.WIFI));

		modules.Add(
			new FirmwareItem("m4_", "CPU", meters[(int)Modules.M4],(byte)Modules.M4));

		modules.Add(
			new FirmwareItem("mc_", "MOTORS", meters[(int)Modules.MOTOR],(byte)Modules.MOTOR));

		modules.Add(
			new FirmwareItem("kw_", "AI", meters[(int)Modules.KEYWORD],(byte)Modules.KEYWORD));

		modules.Add(
			new FirmwareItem("audio_", "SPEECH", meters[(int)Modules.AUDIO], (byte)Modules.AUDIO));

		modules.Add(
			new FirmwareItem("ac_","ACTION",meters[ (int)Modules.ACTION],(byte)Modules.ACTION));

		init ();
	}

	void init()
	{
		// Local files are matched first, so Refresh can read device versions before any cloud or
		// robot data arrives.
		readfolder ();

		refresh ();

		robot_connected = false;

		waitVersion ();
	}

	void OnDestroy()
	{
		// Cancels the version receiver when the scene is destroyed.
		ServerService.Cancel(version_callback);

		version_callback = null;
	}

	// Update is called once per frame
	void Update () {

		// Runs on the first frame only and starts the cloud check.
		if (!connected) {
			connected = true;
			recheckCloud();
		} 

		// Requests versions once, as soon as any connection exists; the reply is handled by the
		// receiver set up in waitVersion.
		if (!robot_connected && ZalleRia.ServerService.ConnectionCount > 0){

			robot_connected = true;

			RobotDeviceCommand.RequestVersion();

		}

		if (!has_checked_needs && got_cloud_version && got_robot_version) {
			has_checked_needs = true;
			checkNeeds ();
		}
	}
	
	void recheckCloud()
	{
		// When VideoService reports a direct connection, the cloud is not contacted and
		// got_cloud_version stays false, so checkNeeds never runs and only the back button is
		// offered.
		if (VideoService.IsDirectlyConnected) {
			showBackButton();
		} else {
			StartCoroutine (check ());
		}
	}

	void checkNeeds()
	{
		bool any = false;

		// If any module's robot version is below its cloud version, the full download-then-upload
		// sequence starts.
		for(int i = 0; i < (int)Modules.COUNT;i++)
		{
			if(modules[i].NeedsUpdate)
			{
				any = true;
			}
		}

		if(any)
		{
			helpText.text = "NOT_UP TO DATE";
			downloadFromCloud();
		}
		else
		{
			helpText.text = "UP_TO_DATE";
			showBackButton();
		}

	}

	void waitVersion()
	{
		version_callback = ZalleRia.ServerService.Receive(510,string.Empty,delegate(ServerService.Callback c) {

			Debug.Log("GOT version");

			for(int i = 0; i < (int)Modules.COUNT; i++)
			{
				// Robot versions are single bytes starting at offset 6 of the reply, one per
				// module in enum order.
				modules[i].robot_version = c.buffer[6 + i];
				modules[i].Refresh();
			}

			got_robot_version = true;
		});
	}

	void refresh()
	{
		for (int i = 0; i < modules.Count; i++) {
			modules[i].Refresh();
		}
	}

	void sendDone()
	{
		int offset = 0;
		
		// Seven bytes: a four-byte length, a two-byte command and a zero type byte.
		uint upload_cmd_size = 7;
		
		byte[] tosend = new byte[upload_cmd_size];
		
		byte[] tmp;
		
		tmp = System.BitConverter.GetBytes(upload_cmd_size);
		
		System.Array.Copy(tmp, 0, tosend, offset, tmp.Length);
		
		offset += 4;
		
		ushort cmd = 519;
		
		tmp = System.BitConverter.GetBytes(cmd);
		
		System.Array.Copy(tmp, 0, tosend, offset, tmp.Length);
		
		offset += 2;
		
		tosend[offset] = 0;//file type
		
		offset++;

		ZalleRia.ServerService.SendRaw(string.Empty,tosend);

		ProfileService.JustDidUpdate = true;

		doneCanvas.SetActive(true);

		// Two seconds after sending, the connection is closed; sixty seconds later the done button
		// appears, and tapping it loads the search scene.
		TimerService.Add(2.0f, delegate(bool r) {

			ZalleRia.ServerService.Close(string.Empty);

			TimerService.Add(60.0f, delegate(bool r2) {
				doneCanvasButton.show(delegate(bool r3) {
					SceneService.LoadScene("search");
				});
			});
		});
	}
	
	void upload()
	{
		uploading = true;

		// Each callback moves on to the next module whether the upload succeeded, failed or was
		// skipped, so every module is tried once before sendDone.
		modules [upload_index].Upload (delegate(bool r) {

			if (r) {
				Debug.Log (upload_index.ToString () + " Upload success");
			} else {
				Debug.Log (upload_index.ToString () + " Upload FAILED! or not needed");
			}
				
			upload_index++;
			
			if (upload_index < (int)Modules.COUNT) {
				upload ();
			} else {
				uploading = false;

				sendDone ();
			}
		});
	}

	public void updateRobot()
	{
		upload_index = 0;

		upload ();
	}

	int version_from_filename(string f)
	{
		// Same parsing as FirmwareItem.Refresh: ac_7.bin yields 7.
		string[] noext = f.Split (new char[]{'_'});

		string[] ver = noext [1].Split (new char[]{ '.' });

		int version_from_filename = int.Parse (ver [0]);

		return version_from_filename;
	}

	void matchmodule(string path)
	{
		// Only the file name after the last '/' is compared.
		string[] split = path.Split (new char[]{ '/' });

		string filename = split [split.Length - 1];

		for (int i = 0; i < modules.Count; i++) {

			// Matching is by substring. When several files match one module, the highest version
			// wins: m4_3.bin followed by m4_5.bin leaves m4_5.bin.
			if(filename.Contains(modules[i].prefix))
			{
				if(string.IsNullOrEmpty(modules[i].downloaded))
				{
					modules[i].downloaded = filename;
				}
				else{
					int version_from_filename_ = version_from_filename(modules[i].downloaded);

					int version2 = version_from_filename(filename);

					if(version2 > version_from_filename_)
					{
						modules[i].downloaded = filename;
					}
				}
			}
		}
	}

	void readfolder()
	{
		string path = Application.persistentDataPath;

		files = System.IO.Directory.GetFiles(path);

		string message = string.Empty;

		if (files.Length > 0){

			message = "There are " + files.Length + " files in " + path + "\n";

			for (int i = 0; i < files.Length; i++){

				message += files[i] + "\n";

				matchmodule(files[i]);
			}

			Debug.Log(message);
			
		}
		else{
			
			message = "No files in " + path;
			
		}

		Debug.Log (message);
	}

	void _version(string data)
	{
		Debug.Log("version: " + data);

		JSONNode node = JSON.Parse(data);

		// Each list entry carries a type, version and url. Unknown types are skipped, and a
		// repeated type overwrites the earlier entry.
		for (int i = 0; i < node ["list"].Count; i++) 
		{
			string type = (string)node ["list"] [i] ["type"];
			string version = (string)node ["list"] [i] ["version"];
			string url = (string)node ["list"] [i] ["url"];

			int slot = 0;

			if(type == "wifi")
			{
				slot = (int)Modules.WIFI;
			}
			else if(type == "m4")
			{
				slot = (int)Modules.M4;
			}
			else if(type == "motor")
			{
				slot = (int)Modules.MOTOR;
			}
			else if(type == "keyword")
			{
				slot = (int)Modules.KEYWORD;
			}
			else if(type == "audio")
			{
				slot = (int)Modules.AUDIO;
			}
			else if(type == "action")
			{
				slot = (int)Modules.ACTION;
			}
			else
			{
				continue;
			}

			modules[slot].cloud_version = System.Convert.ToInt32(version);
			modules[slot].url = url;
		}

		refresh ();

		UpdateInfoIcons ();

		got_cloud_version = true;
	}

	IEnumerator check()
	{
		string url = CloudService.CSSettings.FirmwareListUrl;

		WWW www = new WWW(url);
		
		yield return www;
		
		// On a request error only the back button is offered, and the cloud flag stays unset.
		if (string.IsNullOrEmpty(www.error) == false){
			
			Debug.Log(www.error);

			showBackButton();
		}
		else{

			_version(www.text);

		}
	}

	void showBackButton()
	{
		backButton.show (delegate(bool r) {

			VideoService.EnableSensorData();

			SceneService.LoadScene("settings");
		});
	}

	void showButtons()
	{
		showBackButton ();

		downloadCloudButton.show (delegate(bool r) {

			downloadFromCloud();
		});
	}

	void downloadNext()
	{
		// Download chain: each module's callback starts the next one and ignores its result. After
		// the last module, files are refreshed and the robot upload chain starts.
		current_download++;

		if (current_download < modules.Count) {
			modules [current_download].Download (delegate(bool r) {
			
				downloadNext ();
			});
		} else {
			refresh ();
			updateRobot ();
		}
	}

	public void downloadFromCloud()
	{
		current_download = 0;

		modules [current_download].Download (delegate(bool r) {
		
			downloadNext ();
			
		});
	}

	void UpdateInfoIcons()
	{
		for(int i = 0; i < modules.Count; i++)
		{
			float robot_version = modules[i].robot_version;
			float device_version = modules[i].device_version;
			float cloud_version = modules[i].cloud_version;
			
			bool show_cancel = false;
			
			// The cancel icon marks a module where either the robot or the local file is behind
			// the cloud; the up arrow is hidden in both cases.
			if (robot_version < cloud_version) {
				show_cancel = true;
			}
			
			if (device_version < cloud_version) {
				show_cancel = true;
			}
			
			if (show_cancel) {
				meters[i].ok.SetActive(false);
				meters[i].cancel.SetActive(true);
				meters[i].upArrow.SetActive(false);			
			} else {
				meters[i].ok.SetActive(true);
				meters[i].cancel.SetActive(false);
				meters[i].upArrow.SetActive(false);	
			}
		}
	}
}
