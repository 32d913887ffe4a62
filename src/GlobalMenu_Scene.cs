/*
 * Inspector-driven test harness: each public bool is a one-shot trigger that Update consumes by
 * clearing it and calling one method on a linked button or on PhasmaHelp. The checks form a single
 * else-if chain, so at most one trigger fires per frame. Any others set at the same moment stay
 * true and run on later frames, earliest in the chain first. Callbacks given to show either do
 * nothing or write a log line naming the trigger.
 */
using UnityEngine;
using ZalleRia;
using System;
using Vuforia;
public class GlobalMenu_Scene : MonoBehaviour
{
	public bool helpOff = false;
	public bool helpPhasma = false;
	public bool helpField = false;
	public bool globalButtonTest = false;
	public bool globalButtonPulse = false;
	public bool globalButtonUnPulse = false;
	public bool globalButtonGlow = false;
	public bool globalButtonUnGlow = false;
	public bool shortButtonGlow = false;
	public bool shortButtonUnGlow = false;
	public bool shortButtonShow = false;
	public bool shortButtonHide = false;
	public bool globalShortButtonShow = false;
	public bool globalShortButtonHide = false;
	public bool globalShortButtonGlow = false;
	public bool globalShortButtonUnglow = false;
	public bool noIconShortButtonShow = false;
	public bool noIconShortButtonHide = false;
	public bool noIconShortButtonGlow = false;
	public bool noIconShortButtonUnglow = false;
	public bool CustomActionButtonShow = false;
	public bool CustomActionButtonHide = false;
	public bool TacticalButtonShow1 = false;
	public bool TacticalButtonShow2 = false;
	public bool TacticalButtonShow3 = false;
	public bool TacticalButtonShowRing1 = false;
	public bool TacticalButtonShowRing2 = false;
	public bool TacticalButtonShowRing3 = false;
	public bool TacticalButtonPulse = false;
	public bool TacticalButtonUnpulse = false;
	public bool TacticalButtonHide = false;
	public bool LongButtonHide = false;
	public bool LongButtonShow = false;
	/// <summary>
	/// Text handed to both PhasmaHelp test triggers, helpPhasma and helpField.
	/// </summary>
	public string helpText = "This is the story of a man named Jed and speed racer, and tobr the Eigth Man!";
	public Sprite sprite1;
	public Sprite sprite2;
	public Sprite sprite3;
	public Sprite sprite4;
	public GlobalButton button;

	public TacticalButton tbutton;

	public LongButton lbutton;

	public ShortButton sbutton;

	/// <summary>
	/// A second GlobalButton, driven only by the globalShortButton triggers and separate from
	/// button.
	/// </summary>
	public GlobalButton short_button;

	public NoIconShortButton no_icon_button;

	public CustomActionButton cabut;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Each flag is cleared before its action, so it fires once per tick in the Inspector. The
		// order of this chain sets the priority when several flags are true.
		if (helpOff)
		{
			helpOff = false;
			PhasmaHelp.Off();
		}
		else if (helpPhasma)
		{
			helpPhasma = false;
			PhasmaHelp.ShowWithPhasma(helpText, new System.Action<bool>(r =>
			{

			}));
		}
		else if (helpField)
		{
			helpField = false;
			PhasmaHelp.ShowWithField(helpText, new System.Action<bool>(r =>
			{
			}));
		}
		else if (globalButtonTest)
		{
			globalButtonTest = false;
			button.show(new System.Action<bool>(r =>
					  {
					  }));

		}
		else if (globalButtonPulse)
		{
			globalButtonPulse = false;
			button.pulse();

		}
		else if (globalButtonUnPulse)
		{
			globalButtonUnPulse = false;
			button.unpulse();

		}
		else if (globalButtonGlow)
		{
			globalButtonGlow = false;
			button.glow();

		}
		else if (globalButtonUnGlow)
		{
			globalButtonUnGlow = false;
			button.unglow();

		}
		else if (TacticalButtonShow1)
		{
			TacticalButtonShow1 = false;
			// Each tactical show trigger passes a different TacticalButton.Icon with the same
			// false last argument, and its callback only logs which trigger it came from.
			tbutton.show(TacticalButton.Icon.FIRE, new System.Action<bool>(r =>
				   {
					   Debug.Log("T1 pressed");
				   }), false);

		}
		else if (TacticalButtonShow2)
		{
			TacticalButtonShow2 = false;
			tbutton.show(TacticalButton.Icon.GAZE, new System.Action<bool>(r =>
			{
				Debug.Log("T2 pressed");

			}), false);

		}
		else if (TacticalButtonShow3)
		{
			TacticalButtonShow3 = false;
			tbutton.show(TacticalButton.Icon.IDENTIFY, new System.Action<bool>(r =>
			{
				Debug.Log("T3 pressed");

			}), false);

		}
		else if (TacticalButtonShowRing1)
		{
			TacticalButtonShowRing1 = false;
			tbutton.show(TacticalButton.Icon.START_RING, new System.Action<bool>(r =>
			  {
				  Debug.Log("TacticalButtonShowRing1 pressed");

			  }), false);

		}
		else if (TacticalButtonShowRing2)
		{
			TacticalButtonShowRing2 = false;
			tbutton.show(TacticalButton.Icon.NEXT_RING, new System.Action<bool>(r =>
			  {
				  Debug.Log("TacticalButtonShowRing2 pressed");

			  }), false);

		}
		else if (TacticalButtonShowRing3)
		{
			TacticalButtonShowRing3 = false;
			tbutton.show(TacticalButton.Icon.STOP_RING, new System.Action<bool>(r =>
			  {
				  Debug.Log("TacticalButtonShowRing3 pressed");

			  }), false);

		}
		else if (TacticalButtonPulse)
		{
			TacticalButtonPulse = false;
			tbutton.pulse();
		}
		else if (TacticalButtonUnpulse)
		{
			TacticalButtonUnpulse = false;
			tbutton.unpulse();

		}
		else if (TacticalButtonHide)
		{
			TacticalButtonHide = false;
			// Hiding the tactical button goes through show with a null icon and a null callback,
			// not through a separate hide method.
			tbutton.show(null, null, false);

		}
		else if (LongButtonShow)
		{
			LongButtonShow = false;
			lbutton.show(new System.Action<bool>(r =>
			 {
				 Debug.Log("LongButton Tapped");

			 }));

		}
		else if (LongButtonHide)
		{
			LongButtonHide = false;
			lbutton.hide();

		}
		else if (shortButtonGlow)
		{
			shortButtonGlow = false;
			sbutton.glow();

		}
		else if (shortButtonUnGlow)
		{
			shortButtonUnGlow = false;
			sbutton.unglow();

		}
		else if (shortButtonShow)
		{
			shortButtonShow = false;
			sbutton.show(new System.Action<bool>(r =>
			 {
			 }));

		}
		else if (shortButtonHide)
		{
			shortButtonHide = false;
			sbutton.hide();

		}
		else if (globalShortButtonShow)
		{
			globalShortButtonShow = false;
			short_button.show(new System.Action<bool>(r =>
										  {
										  }));

		}
		else if (globalShortButtonHide)
		{
			globalShortButtonHide = false;
			short_button.hide();

		}
		else if (globalShortButtonGlow)
		{
			globalShortButtonGlow = false;
			short_button.glow();

		}
		else if (globalShortButtonUnglow)
		{
			globalShortButtonUnglow = false;
			short_button.unglow();

		}
		else if (noIconShortButtonShow)
		{
			noIconShortButtonShow = false;
			no_icon_button.show(new System.Action<bool>(r =>
										  {
										  }));

		}
		else if (noIconShortButtonHide)
		{
			noIconShortButtonHide = false;
			no_icon_button.hide();

		}
		else if (noIconShortButtonGlow)
		{
			noIconShortButtonGlow = false;
			no_icon_button.glow();

		}
		else if (noIconShortButtonUnglow)
		{
			noIconShortButtonUnglow = false;
			no_icon_button.unglow();

		}
		else if (CustomActionButtonShow)
		{
			CustomActionButtonShow = false;
			// The custom action test builds its ActionSelectorData by hand with a fixed icon key
			// and name. Its callback logs PLAY when given true and REMOVE when given false.
			ActionSelectorData ad = new ActionSelectorData();
			ad.iconKey = "27";
			ad.iconName = "call wild";

			cabut.show(ad, new System.Action<bool>(r =>
										 {
											 if (r) Debug.Log("PLAY");
											 else
												 Debug.Log("REMOVE");
										 }));

		}
		else if (CustomActionButtonHide)
		{
			CustomActionButtonHide = false;
			cabut.hide();
		}
	}
	/// <summary>
	/// next and next2 call each other from their callbacks, so each completed tap on the global
	/// button shows it again with the other sprite and title, alternating without end once started.
	/// </summary>
	void next()
	{
		button.show(sprite2, "FART PISS", new System.Action<bool>(n =>
		{
			next2();
		}));
	}
	void next2()
	{
		button.show(sprite1, "Reallyiously", new System.Action<bool>(r =>
		{
			next();
		}));
	}
}
