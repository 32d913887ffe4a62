/*
 * Keeps the one live help panel in a static field, set in Awake and cleared in OnDestroy, so the
 * static Populate does nothing when no panel exists. Populate fills the title and body from
 * localized keys, joining a second key's text after a blank line. Start shows the linked button
 * with an empty callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GlobalHelp : MonoBehaviour
{
	static GlobalHelp instance = null;
	public Text title;
	public Text body;
	public GameObject scrim;
	public GlobalButton button;

	void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	private void Start()
	{
        showButton();
	}

	// Update is called once per frame
	private void Update()
	{
	}
    void OnDestroy()
    {
		instance = null;
    }

	public static void Populate(string title_key, string text1_key, string text2_key = null)
	{
		if (instance != null)
		{
			instance.populate(title_key, text1_key, text2_key);
		}
	}
	void populate(string title_key, string text1_key, string text2_key)
	{
		title.text = LocalService.Text(title_key);
		if (text2_key != null)
		{
			body.text = LocalService.Text(text1_key) + "\n\n" + LocalService.Text(text2_key);
		}
		else
		{
			body.text = LocalService.Text(text1_key);
		}
	}

	static void Show()
	{
		if (instance != null)
		{
			instance.show();
		}
	}
	void show()
	{

	}
	void showButton()
	{
		button.show(new System.Action<bool>(r =>
        {
        }));
	}
}
