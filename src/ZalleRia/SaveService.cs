/*
 * Stores named text entries in PlayerPrefs under "folder_filename" keys and keeps, per folder, an
 * index of those keys as JSON {"files":[...]} under "folder_index". Example: Save("slot1", "game",
 * s) writes key "slot1_game" and adds it to "slot1_index".
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace ZalleRia {
public class SaveService
{

	public static void Save(string folder, string filename, string content)
	{
		string key = folder + "_" + filename;
		List<string> directory = Directory(folder);
		// The index is rewritten only the first time a key is saved.
		if(!directory.Contains(key))
		{
			
			directory.Add(key);
			SaveDirectory(folder, directory);

		}

		PlayerPrefs.SetString(key, content);


	}

	public static string Load(string folder, string filename)
	{
		string key = folder + "_" + filename;

		if(PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetString(key);
		}

		// Missing entries come back as an empty string, not null.
		return string.Empty;
	}


	private static void SaveDirectory(string folder, List<string> dir)
	{
		string key = folder + "_index";

		JSONNode n = JSON.Parse("{}");
		JSONArray arr = new JSONArray();

		for(int i = 0; i < dir.Count; i++)
		{
			arr[i] = dir[i];
		}
		n["files"] = arr;

		string export = n.ToString();
		PlayerPrefs.SetString(key, export);
	}

	public static List<string> Directory(string folder)
	{
		string key = folder + "_index";
		List<string> ret_objs = new List<string>();
		if(PlayerPrefs.HasKey(key))
		{
			string data_string = PlayerPrefs.GetString(key);

			JSONNode n = JSON.Parse(data_string);

			// No index, or text that does not parse, gives an empty list.
			if(n == null)
				return ret_objs;


			JSONArray arr = n["files"].AsArray;

			if(arr == null)
				return null;

			for(int i = 0; i<arr.Count;i++)
			{
				string file = arr[i];
				ret_objs.Add(file);
			}

			return ret_objs;

		}
		return ret_objs;
	}
}
}
