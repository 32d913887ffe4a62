/*
 * Builds a set of UI elements from prefab entries and addresses them by props.id: initialize
 * instantiates each entry under its RectTransform, hands it its props and adds it to children, and
 * the other calls reach one child or all of them. Start runs initialize when playOnAwake is set;
 * each call appends a new set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalleRia { 
/// <summary>
/// One element to create: the prefab, the parent it goes under, and the props copied into it.
/// </summary>
[System.Serializable]
public class UIInfo
{
	public string name;
	public GameObject prefab;
	public RectTransform rt;
	public UIElement.Props element;
}

public class UIContainer : MonoBehaviour
{

	public string id = string.Empty;
	public bool playOnAwake;

	public UIInfo[] list;

	public List<CoreUIBase> children = new List<CoreUIBase>();

	void Start()
	{
		if(playOnAwake)
			initialize();
	}

	public CoreUIBase find(string cid)
	{
		for(int i = 0; i < children.Count;i++)
		{
			// First match wins if two children share an id.
			if(children[i].props.id == cid)
				return children[i];
		}

		Debug.LogError("Could not find " + cid + " in children of " + id);

		return null;
	}


	public void replace(string cid, string keyname, string value)
	{
		CoreUIBase child = find(cid);
		if(child != null)
		{
			// Other key names change nothing, yet replace() is still called on the child.
			if(keyname == "key")
			child.props.key = value;

			if(keyname == "key2")
			child.props.key2 = value;

		    if(keyname == "key3")
			child.props.key3 = value;

			child.replace();
		}
	}

	public void initialize()
	{
		
		for(int i = 0; i < list.Length;i++)
		{
		GameObject go = GameObject.Instantiate(list[i].prefab, list[i].rt);
			// Places the child at the parent's local origin.
			go.transform.localPosition = Vector3.zero;
		CoreUIBase cui = go.GetComponent<CoreUIBase>();
		cui.props = list[i].element;
		cui.initialize();
		children.Add(cui);
		}
	}

public void remove_callbacks()
	{
		for(int i = 0; i < children.Count;i++)
		{
		children[i].remove_callback();
		}
	}

	public void callback(System.Action<string> cb)
	{
		for(int i = 0; i < children.Count;i++)
		{
		// Every child gets the same callback; invoke passes the child's id so the callback can
		// tell them apart.
		children[i].callback(cb);
		}

	}

	public void transitionOn(string cid = null)
	{
		for(int i = 0; i < children.Count;i++)
		{
			if(cid == null || (cid != null && children[i].props.id == cid))
				children[i].transitionOn();
		}
	}

	public void transitionOff(string cid = null)
	{
		for(int i = 0; i < children.Count;i++)
		{
			if(cid == null || (cid != null && children[i].props.id == cid))
			children[i].transitionOff();
		}

	}

}
}
