/*
 * Keeps an integer alert level clamped to the index range of a sprite array and shows the matching
 * sprite on an Image at start and after each set, add or remove call; each call returns the
 * clamped level.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertIcon : MonoBehaviour
{
	public int AlertLevel;
	public Image DisplayIcon;
	public Sprite[] States;

	// Use this for initialization
	void Start ()
	{
		// Out-of-range levels are clamped to the last or first sprite; with four sprites, a level
		// of 7 becomes 3 and -2 becomes 0.
		if(AlertLevel >= States.Length)
		{
			Debug.Log("Over Alerted");
			AlertLevel = States.Length-1;
		}
		else if(AlertLevel < 0)
		{
			AlertLevel = 0;
		}

		DisplayIcon.sprite = States[AlertLevel];
	}
	
    public int SetAlertLevel(int newLevel)
    {
		AlertLevel = newLevel;

		if(AlertLevel >= States.Length)
		{
			Debug.Log("Over Alerted");
			AlertLevel = States.Length-1;
		}
		else if(AlertLevel < 0)
		{
			AlertLevel = 0;
		}
		
		DisplayIcon.sprite = States[AlertLevel];

		return AlertLevel;
	}
	
	public int AddAlertLevel(int amount)
	{
		AlertLevel += amount;

		if(AlertLevel >= States.Length)
		{
			Debug.Log("Over Alerted");
			AlertLevel = States.Length-1;
		}
		else if(AlertLevel < 0)
		{
			AlertLevel = 0;
		}
		
		DisplayIcon.sprite = States[AlertLevel];

		return AlertLevel;
	}
	
	public int RemoveAlertLevel(int amount)
	{
		AlertLevel -= amount;

		if(AlertLevel >= States.Length)
		{
			Debug.Log("Over Alerted");
			AlertLevel = States.Length-1;
		}
		else if(AlertLevel < 0)
		{
			AlertLevel = 0;
		}
		
		DisplayIcon.sprite = States[AlertLevel];

		return AlertLevel;
	}
}
