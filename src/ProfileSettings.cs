/*
 * Holds the player's music, sound-effect, volume, language and connection settings with their
 * defaults, and converts them to and from the JSON object kept in the profile. Every value is
 * written as a string and read back with SimpleJSON's typed accessors.
 */
using UnityEngine;
using SimpleJSON;

public class ProfileSettings
{
	public bool direct_connected_last_time = false;
	public bool music = true;
	public bool sfx = true;
	public float robotVolume = 1.0f;
	public string language = "english";

	public ProfileSettings()
	{
	}

    public JSONNode json
	{
		get
		{
			// bool.ToString gives "True" or "False", and the float is formatted using the current
			// culture.
			JSONNode n = SimpleJSON.JSON.Parse("{}");
			n["music"] = music.ToString();
			n["sfx"] = sfx.ToString();
			n["robotVolume"] = robotVolume.ToString();
			n["language"] = language;
			n["direct_connected_last_time"] = direct_connected_last_time.ToString();

			return n;
		}
		set
		{
			JSONNode n = value;

			// A null node leaves all current values, including the defaults, unchanged.
			if(n != null)
			{
				music = n["music"].AsBool;
				sfx = n["sfx"].AsBool;
				robotVolume = n["robotVolume"].AsFloat;
				language = n["language"];
				direct_connected_last_time = n["direct_connected_last_time"].AsBool;
			}
		}
	}
	
	public bool DirectConnected
	{
		get { return direct_connected_last_time; }
		set { direct_connected_last_time = value; }
	}

	public bool Music
	{
		get { return music; }
		set { music = value; }
	}

	public bool Sfx
	{
		get { return sfx; }
		set { sfx = value; }
	}

	public float RobotVolume
	{
		get { return robotVolume; }
		set { robotVolume = value; }
	}

	public string Language
	{
		get { return language; }
		set { language = value; }
	}
}
