/*
 * Wide button whose show and hide run through bling animations. show plays the back's show
 * animation, and the back's assembleComplete event then shows the title and icon and enables the
 * collider. A tap sets was_tapped and hides. When the back reports disassembleComplete, the stored
 * callback gets true, once per tap. hide called without a tap runs no callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class LongButton : MonoBehaviour
{
	[Header("Set your Icon and Title here")]
	public Sprite icon;
	public string titleText;
	[Header("DO NOT TOUCH THESE")]
	public SpriteRenderer iconSR;
	public Text title;
	public GameObject back;
	Action<bool> callback = null;
	bool was_tapped = false;
	BoxCollider bc;
	LongButtonTitle bt;
	ZalleRia.Localize loctext;
	Sprite backerSprite;
	Sprite backerGlowSprite;
	SpriteRenderer backersr;
	bool glowing = false;
	void Awake()
	{
		bt = title.gameObject.GetComponent<LongButtonTitle>();
		bc = GetComponent<BoxCollider>();
		bc.enabled = false;
		iconSR.sprite = icon;
		loctext = title.gameObject.GetComponent<ZalleRia.Localize>();
		// With no icon, the title is centered and moved to x 0 to take the icon's space.
		if (icon == null)
		{
			Text t_txt = loctext.gameObject.GetComponent<Text>();
			t_txt.alignment = TextAnchor.MiddleCenter;
			Vector3 tp = t_txt.gameObject.transform.localPosition;
			tp.x = 0;
			t_txt.gameObject.transform.localPosition = tp;
		}
		backersr = back.GetComponent<SpriteRenderer>();
		backerSprite = backersr.sprite;
	}
	// Use this for initialization
	void Start()
	{
		loctext.text = titleText;
	}
	public void show(Action<bool> callback_)
	{
		was_tapped = false;
		callback = callback_;
		BlingMaster.PlayBling("LongButtonBackShow", back);
	}

	public void hide()
	{
		bc.enabled = false;
		bt.hide();
		BlingMaster.PlayBling("LongButtonIconHide", iconSR.gameObject);
		BlingMaster.PlayBling("LongButtonBackHide", back);
	}
	public void tapped()
	{
		was_tapped = true;
		hide();
	}
	public void assembleComplete()
	{
		bt.show();
		BlingMaster.PlayBling("LongButtonIconShow", iconSR.gameObject);
		bc.enabled = true;
		if (glowing)
		{
			backersr.sprite = backerGlowSprite;
		}
	}
	public void disassembleComplete()
	{
		if (was_tapped)
		{
			if (callback != null)
			{
				was_tapped = false;
				callback(true);
			}
		}
	}
	/// <summary>
	/// glow only records the sprite, which is applied at the next assembleComplete. unglow restores
	/// the original back sprite at once.
	/// </summary>
	public void glow(Sprite sprite)
	{
		glowing = true;
		backerGlowSprite = sprite;
	}
	public void unglow()
	{
		glowing = false;
		backersr.sprite = backerSprite;
	}
}
