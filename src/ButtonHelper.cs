/*
 * Holds a Moving flag that DoneMoving sets back to false.
 */
using UnityEngine;

public class ButtonHelper : MonoBehaviour {

    public bool Moving = false;

    public void DoneMoving()
    {
        Moving = false;
	}
}
