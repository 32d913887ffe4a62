/*
 * Stores a mission's data tape count as a plain integer property.
 */
using UnityEngine;

public class ProfileMission
{
    private int data_tape_count;

    public int DataTapeCount
    {
        get { return data_tape_count; }
        set { data_tape_count = value; }
    }
}
