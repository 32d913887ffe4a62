/*
 * Checks a cloud manifest for newer firmware images and downloads each one into local storage,
 * driven by a state machine whose decision assets read this controller's flags. Each
 * FirmwareModule asset pairs a cloud version with the version reported for the robot.
 * CloudFirmwareModules holds the module list, fills in cloud versions and URLs from a JSON reply,
 * and reports whether any module is behind. CloudFirmwareAIController resets its flags when each
 * state is entered and runs the version query and the downloads as coroutines. After each file is
 * written it advances current_index, so the next download state picks the next module.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using ZalleRia;

[CreateAssetMenu (menuName = "AI/Connectivity/Firmware/FirmwareModule")]
public class FirmwareModule : ScriptableObject
{
	public string cloud_name = string.Empty;
	public string loc_key = string.Empty;
	/// <summary>
	/// Joined with version to name the downloaded .bin file, so a new cloud version gets a new file
	/// name.
	/// </summary>
	public string prefix = string.Empty;
	public string url = string.Empty;
	/// <summary>
	/// Cloud version, written by CloudFirmwareModules.parse and compared with robot_version in
	/// needs_update.
	/// </summary>
	public int version;
	public int robot_version;
	public string install_loc_key;
	public int type;

	/// <summary>
	/// True only when the cloud version is strictly higher. Equal versions, or a robot version
	/// above the cloud one, need no update.
	/// </summary>
	public bool needs_update()
	{
		if (version > robot_version)
		{
			return true;
		}

		return false;
	}
}


[CreateAssetMenu (menuName = "AI/Connectivity/Firmware/CloudFirmwareModules")]
public class CloudFirmwareModules : ScriptableObject
{
	public FirmwareModule[] modules;
	public string url;

	/// <summary>
	/// Expects a "list" array whose entries carry type, version and url. Each entry updates the
	/// module whose cloud_name equals its type, and entries with no matching module are skipped.
	/// Modules missing from the list keep their earlier version and URL.
	/// </summary>
	public void parse(string data)
	{
		Debug.Log ("version: " + data);

		var N = SimpleJSON.JSON.Parse(data);
		for(int i = 0; i < N["list"].Count; i++) 
		{
			string cloud_name = (string)N["list"][i]["type"];
			string vt = (string)N["list"][i]["version"];
			string u  = (string)N["list"][i]["url"];

			int index = moduleIndex(cloud_name);
			if (index < 0)
			{
				continue;
			}
			modules[index].url = u;
			// Convert.ToInt32 throws on a version that is not an integer, which stops the loop
			// with earlier entries already applied. For example, "12" stores 12.
			modules[index].version = System.Convert.ToInt32(vt);
		}	
	}

	/// <summary>
	/// Linear search that returns the first match, or -1. If two modules share a cloud_name, only
	/// the first one is ever updated by parse.
	/// </summary>
	int moduleIndex(string cloud_name)
	{
		for (int i = 0; i < modules.Length; i++)
		{
			if (modules [i].cloud_name == cloud_name)
			{
				return i;
			}
		}

		return -1;
	}

	public void print()
	{
		string p = string.Empty;
		for (int i = 0; i < modules.Length; i++) 
		{
			p += modules[i].cloud_name + " " + modules[i].loc_key + " " + modules[i].prefix + " " + modules[i].version + " (Robot " + modules[i].robot_version + ") " + modules[i].url + "\n";
		}
		Debug.Log (p);
	}

	/// <summary>
	/// With every robot_version at 0, needs_update reports true for each module whose cloud version
	/// is above 0.
	/// </summary>
	public void cleaRobotVersions()
	{
		for (int i = 0; i < modules.Length; i++)
		{
			modules [i].robot_version = 0;
		}
	}

	/// <summary>
	/// Visits all modules without stopping early. Returns true if at least one module needs an
	/// update, and false for an empty array.
	/// </summary>
	public bool needs_update()
	{
		bool needed = false;
		for (int i = 0; i < modules.Length; i++)
		{
			if (modules [i].needs_update())
			{
				needed = true;
			}
		}

		return needed;
	}

	/// <summary>
	/// Returns the first module with this cloud_name, or logs an error and returns null, so callers
	/// must handle null.
	/// </summary>
	public FirmwareModule moduleByName(string cloud_name)
	{
		for (int i = 0; i < modules.Length; i++)
		{
			if (modules [i].cloud_name == cloud_name)
			{
				return modules [i];
			}
		}
			

		Debug.LogError ("No firmware module with name of " + cloud_name);
		return null;
	}
}


public class CloudFirmwareAIController : ConnectivityAIStateController
{
	/// <summary>
	/// Outcome of the version query. A parsed reply sets got_cloud_version; a failure sets one of
	/// the two failure flags, chosen by whether a TrooperNumber is set.
	/// </summary>
	public bool got_cloud_version; 		
	public bool failed_cloud_version;
	public bool failed_cloud_has_robot;
	public bool checking_cloud_version;

	public CloudFirmwareModules cloud;
	/// <summary>
	/// Index into cloud.modules of the module being downloaded. It rises only after a successful
	/// write, and the all-done decision fires once it reaches the module count.
	/// </summary>
	public int current_index;
	public bool needed;
	public bool downloading;
	public bool download_complete;
	public bool waiting;

	/// <summary>
	/// Only advances the shared timer; the failure and wait decisions compare it with 3 and 2
	/// seconds.
	/// </summary>
	public override void update()
	{
		timer += Time.deltaTime;
	}

	/// <summary>
	/// Resets every flag and the module index, so a restarted flow begins again with the first
	/// module.
	/// </summary>
	public override void StartUpAI (List<UIContainer> containers_)
	{
		base.StartUpAI (containers_);

		got_cloud_version = false;		
		failed_cloud_version = false;
		checking_cloud_version = false;
		failed_cloud_has_robot = false;

		needed = false;
		current_index = 0;
		downloading = false;
		download_complete = false;
		waiting = false;
	}

	protected override void Done()
	{
		base.Done ();
		Next = "Registration";
	}

	protected override bool create()
	{
		if (base.create())
		{
			current_container.transitionOn (null);
			return true;
		}

		return false;
	}

	protected override void playTransitionSound()
	{
		audioplayer.Play((int) SoundEffectName.TRANSITION);
	}

	/// <summary>
	/// CloudFirmwareDoneAIState and CloudFirmwareCompletedState both end through Done. Every other
	/// accepted state builds its UI through create before its own flags are reset below.
	/// </summary>
	public override void TransitionToState(AI_State nextState)
	{
		if (nextState != remainState) 
		{
			if (nextState is AIConnectivityState) 
			{
				currentState = nextState;

				if (this.currentState.name == "CloudFirmwareDoneAIState")
				{
					Done ();
				} 
				else
				{
					create();
				}

				if (this.currentState.name == "CloudFirmwareCheckState")
				{
					got_cloud_version = false;		
					failed_cloud_version = false;
					checking_cloud_version = false;
					failed_cloud_has_robot = false;

					// Restarts the timer, so the failure decisions wait more than 3 seconds from
					// entering the check state.
					timer = 0.0f;
				}
				else if(this.currentState.name == "CloudFirmwareDownloadState")
				{
					downloading = false;
					download_complete = false;

					// The meter reads cloud.modules at current_index, so this state needs
					// current_index below the module count when it is entered.
					setMeterText();
				}
				else if(this.currentState.name == "CloudFirmwareNeedState")
				{
					needed = false;
				}
				else if(this.currentState.name == "CloudFirmwareCompletedState")
				{
					Done ();
				}
				else if(this.currentState.name == "CloudFirmwareSettingsWaitState")
				{
					// Opens the device Wi-Fi settings and restarts the timer for the 2-second wait
					// decisions.
					NetworkService.LaunchWiFiSettings();
					timer = 0.0f;
				}
			}
			else 
			{
				Debug.LogError ("CloudFirmwareAIContoller state ! AIConnectivityState");
			}
		} 
	}

	/// <summary>
	/// If the device address equals ClientService.local_address, no request is made and a failure
	/// flag is set at once; otherwise the query runs as a coroutine.
	/// </summary>
	public void checkversion()
	{
		checking_cloud_version = true;

		if (NetworkService.IPAddress == ClientService.local_address)
		{
			// No TrooperNumber selects failed_cloud_version and a set one selects
			// failed_cloud_has_robot, so each failure outcome has its own decision asset.
			if(string.IsNullOrEmpty(ProfileService.TrooperNumber))
			{
				failed_cloud_version = true;
			}
			else
			{
				failed_cloud_has_robot = true;
			}

			return;
		}
			
		StartCoroutine (check ());
	}

	IEnumerator check()
	{
		WWW www = new WWW(cloud.url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
			if(string.IsNullOrEmpty(ProfileService.TrooperNumber))
			{
				failed_cloud_version = true;
			}
			else
			{
				failed_cloud_has_robot = true;
			}
		}
		else
		{
			cloud.parse(www.text);
			got_cloud_version = true;
		}
	}

	/// <summary>
	/// Puts the current module's loc_key and "V" plus its version on the METER element, for example
	/// V12, then calls replace.
	/// </summary>
	void setMeterText()
	{
		CoreUIBase meter = current_container.find("METER");
		meter.props.key = cloud.modules[current_index].loc_key;
		meter.props.key3 = "V" + cloud.modules [current_index].version;
		meter.replace();
	}

	IEnumerator _download(string path, string url)
	{
		CoreUIBase meter = current_container.find("METER");

		WWW www = new WWW (url);

		while (!www.isDone)
		{
			meter.props.f1 = www.progress;
			yield return null;
		}

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
			download_complete = true;
		}
		else
		{
			meter.props.f1 = 1.0f;
			// Writes the whole body to the path built by download; only after the write does the
			// index advance and aiActive come back on.
			System.IO.File.WriteAllBytes (path, www.bytes);
			download_complete = true;

			current_index++;
			waiting = false;
			aiActive = true;
		}
	}

	/// <summary>
	/// Sets aiActive to false until the coroutine finishes, then downloads the module at
	/// current_index.
	/// </summary>
	public void download()
	{
		aiActive = false;

		downloading = true;

		// For example, prefix fw_ with version 12 gives persistentDataPath/fw_12.bin.
		string path = Application.persistentDataPath + "/" + cloud.modules [current_index].prefix + cloud.modules [current_index].version + ".bin";
		StartCoroutine (_download(path, cloud.modules [current_index].url));
	}

	/// <summary>
	/// Deletes each module's file, named from its prefix and current version; File.Delete does
	/// nothing if the file is absent.
	/// </summary>
	void removefiles()
	{
		for (int i = 0; i < cloud.modules.Length; i++)
		{
			string path = Application.persistentDataPath + "/" + cloud.modules [i].prefix + cloud.modules [i].version + ".bin";
			System.IO.File.Delete(path);
		}
	}
}
