/*
 * On/off toggle shown by swapping sprites, where Awake takes the renderer's starting sprite as the
 * on sprite. onstate sets the state and callback without invoking it. Each tap flips the state,
 * redraws, then passes the new state to the callback if one is set.
 */
using UnityEngine;
using System;

public class GlobalSwitchButton : MonoBehaviour
{
	[Header("Set Button Title")]
	public string title;

	SpriteRenderer sr;
	[Header("DO NOT TOUCH THESE")]
	public Sprite offSprite;
	public ZalleRia.Localize titleText;
	Sprite onSprite;
	bool _on;
	Action<bool> callback = null;
	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		onSprite = sr.sprite;

	}

	// Use this for initialization
	void Start()
	{
		titleText.text = title;
	}
	void displaystate()
	{
		if (_on)
		{
			sr.sprite = onSprite;
		}
		else
		{
			sr.sprite = offSprite;
		}
	}
	public void tapped()
	{
		_on = !_on;
		displaystate();
		if (callback != null)
		{
			callback(_on);
		}

	}
	public void onstate(bool on_, Action<bool> callback_)
	{
		callback = callback_;
		_on = on_;
		displaystate();
	}
}
