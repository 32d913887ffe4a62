/*
 * Holds four patrol slots, numbered 0 to 3, each either empty (null) or holding a JSON node. It
 * converts them to and from a JSON array for the saved profile, and slot numbers outside 0-3
 * throw.
 */
using UnityEngine;
using SimpleJSON;

public class ProfilePatrol
{
	private ProfilePatrolSlot[] patrols = new ProfilePatrolSlot[] {new ProfilePatrolSlot(),new ProfilePatrolSlot(),new ProfilePatrolSlot(),new ProfilePatrolSlot()};
	public class ProfilePatrolSlot
	{
		public int slot;
		public JSONNode n;
	}

	public ProfilePatrol()
	{
		patrols[0].slot = 0;
		patrols[1].slot = 1;
		patrols[2].slot = 2;
		patrols[3].slot = 3;
	}

    /// <summary>
    /// The setter fills slot i from entry i only if that entry has a "path" key, and otherwise
    /// clears it. Slots past the end of the array keep their contents, and more than four entries
    /// throw. The getter always returns four entries, with "empty" in place of a cleared slot.
    /// </summary>
    public JSONNode json
	{
		set
		{
			JSONNode n = value;
			for(int i = 0;i < n.Count;i++)
			{
				JSONNode path = n[i]["path"];
				if(path == null)
				{
					patrols[i].n = null;
				}
				else
				{
					patrols[i].n = n[i];
				}
			}
		}
		get
		{
			JSONNode n = new JSONArray();
			for(int i = 0;i < patrols.Length;i++)
			{
				if(patrols[i].n != null)
				{
					n[i] = patrols[i].n;
				}
				else
				{
					n[i] = "empty";
				}		
			}
			return n;
		}
	}

	public void slot(int slot_number,JSONNode n)
	{
		patrols[slot_number].n = n;
	}

	public void removeslot(int slot_number)
	{
		patrols[slot_number].n = null;
	}
	
	public JSONNode getslot(int slot_number)
	{
		return patrols[slot_number].n;
	}

	public bool hasslot(int slot_number)
	{
		return patrols[slot_number].n != null;
	}
	
}
