/*
 * Holds a list of custom action items and converts it to and from a JSON array.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ProfileCustomAction
{
    private List<ActionService.CustomActionItem> _list = new List<ActionService.CustomActionItem>();

    /// <summary>
    /// The setter replaces the list reference, so later edits through the caller's list also show
    /// up in json.
    /// </summary>
    public List<ActionService.CustomActionItem> List
    {
        get { return _list; }
        set { _list = value; }
    }

    public JSONNode json
    {
        get
        {
            //store in json format...
            JSONArray customActionJson = new JSONArray();
            for (int i = 0; i < _list.Count; i++)
            {
                customActionJson[i] = _list[i].node();
            }

            return customActionJson;
        }

        set
        {
            // Clears first, so assigning json replaces the whole list rather than appending to it.
            // Each array element is parsed into a new item.
            _list.Clear();

            JSONNode customActionJson = value;
            for (int i = 0; i < customActionJson.Count; i++)
            {
                ActionService.CustomActionItem item = new ActionService.CustomActionItem();
                item.parse(customActionJson[i]);

                _list.Add(item);
            }
        }
    }
}
