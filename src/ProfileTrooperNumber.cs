/*
 * Supplies a per-install app ID and holds the trooper number. The ID comes from the device's
 * unique identifier on first run and is kept in PlayerPrefs, so later launches reuse the stored
 * value. The trooper number stays null until it is set.
 */
using UnityEngine;
using SimpleJSON;

public class ProfileTrooperNumber
{
	private string trooper_number;
	private string app_guid;

	public ProfileTrooperNumber()
	{
        if (PlayerPrefs.HasKey("trooper_app_guid"))
        {
            app_guid = PlayerPrefs.GetString("trooper_app_guid");
        }
        else{
            app_guid = SystemInfo.deviceUniqueIdentifier;
            PlayerPrefs.SetString("trooper_app_guid", app_guid);
        }
	}

	public string TrooperNumber
	{
		set { trooper_number = value; }
		get { return trooper_number; }
	}

	public string AppGuid
	{
		get { return app_guid; }
	}
}
