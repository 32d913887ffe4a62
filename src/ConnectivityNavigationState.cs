/*
 * Asset holding the connectivity navigation record: the chosen path, the current and previous
 * screen names with a newest-first history, and the Wi-Fi credentials being entered.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleRia;

[CreateAssetMenu(menuName = "AI/Connectivity/Scene/ConnectivityNavigationState")]
public class ConnectivityNavigationState : ScriptableObject
{
    public string current;
    public string previous;
    public List<string> history = new List<string>();

    public enum Path
    {
     NOT_SET     ,
      SETUP      , 
      WIFI       , 
      DIRECT     ,
	SETTINGS_CHANGE_ACCOUNT, 
	SETTINGS_SETUP_ROBOT,
	SETTINGS_DIRECT_CONNECT
    }
    public Path path;



	public string ssid = string.Empty;
	public string password = string.Empty;
	public bool adding_network = false;

	/// <summary>
	/// Resets only the path and credentials; current, previous and history are kept.
	/// </summary>
	public void clear() {
		path = Path.NOT_SET;
		ssid = string.Empty;
		password = string.Empty;
		adding_network = false;
	}

	public void next(string s) {
		previous = current;
		current = s;
		history.Insert(0, s);
	}


}
