/*
 * Holds one callback set by show and calls it with true when tapped, after a click sound. pulse
 * highlights the label and starts a pulsing effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SendOrderButton : MonoBehaviour
{
	private Action<bool> callback;

	public GameObject pulse_go;

	public Text sendOrderText;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void tapped()
	{
		SoundService.Play("GenericButton");
		if (callback != null)
		{
			callback(true);
		}
	}

	public void show(Action<bool> callback_)
	{
		callback = callback_;
	}

	public void pulse()
	{
		sendOrderText.color = new Color32(255, 255, 255, 255);
		// If the first play call returns false, it is tried once more.
		if (!BlingMaster.PlayBling("SendOrderPulse", pulse_go))
		{
			BlingMaster.PlayBling("SendOrderPulse", pulse_go);
		}
	}

	public void unpulse()
	{
		BlingMaster.StopBling("SendOrderPulse", pulse_go);
	}
}
