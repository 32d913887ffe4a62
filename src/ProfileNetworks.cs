/*
 * Keeps a current network name and a list of known networks, and converts them to and from
 * newline-separated text and a JSON array.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ProfileNetworks
{
    private List<string> list;
    private string current = string.Empty;

    public ProfileNetworks()
    {
        this.current = string.Empty;
        this.list = new List<string>();
    }

    /// <summary>
    /// The first line becomes current and is not added to the list. Each later line is kept only if
    /// it has at least six characters, so "a\nHomeWifi\nab" gives current "a" and the list
    /// ["HomeWifi"].
    /// </summary>
    public void parse(string s)
    {
        string[] networks = s.Split(new char[] { '\n' });
        this.current = networks[0];
        this.list.Clear();

        if (networks.Length > 1)
        {
            for (int i = 1; i < networks.Length; i++)
            {
                if (networks[i].Length > 5 && networks[i].Substring(0, 6) != "\0")
                {
                    this.list.Add(networks[i]);
                }
            }
        }
    }

    public JSONNode json
    {
        get
        {
            //store in json format...
            List<string> networkList = this.networks; //all networks..with current on top
            JSONArray j = new JSONArray();
            int count = 0;
            foreach (string n in networkList)
            {
                // Skips empty names and names starting with a NUL character.
                if (!string.IsNullOrEmpty(n) && n[0] != 0)
                {
                    j[count] = n;
                    count++;
                }
            }

            return j;
        }

        set
        {
            JSONNode json = value;
            this.list.Clear();

            for (int i = 0; i < json.Count; i++)
            {
                string network = json[i];

                // Only a usable first element replaces current. Otherwise current keeps its
                // previous value. The first element is also added to the list, unlike in parse.
                if (i == 0 && !string.IsNullOrEmpty(network) && network[0] != 0)
                {
                    this.current = network;
                }

                if (!string.IsNullOrEmpty(network) && network[0] != 0)
                {
                    list.Add(network);
                }
            }
        }
    }

    /// <summary>
    /// Returns current first, but only if it also appears in the list, followed by every other
    /// non-empty entry in list order. With the list ["B", "A"] and current "A", the result is ["A",
    /// "B"]. Copies of current beyond the first are left out.
    /// </summary>
    public List<string> networks
    {
        get
        {
            List<string> returnList = new List<string>();

            //add current
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == this.current)
                {
                    returnList.Add(list[i]);
                    break;
                }
            }

            for (int i = 0; i < this.list.Count; i++)
            {
                if (list[i] != this.current && list[i].Length > 0)
                {
                    returnList.Add(list[i]);
                }
            }

            return returnList;
        }
    }
}
