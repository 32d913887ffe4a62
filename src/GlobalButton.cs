/*
 * An animated button whose tap runs a delegate, plays a named animation or sends a message,
 * depending on which one is set. Showing and hiding go through BlingMaster animations, and the
 * public completion methods (assemblecomlete, iconHideComplete, disassemblecomplete) carry each
 * step on. An AUTO_DISASSEMBLE button hides itself on tap and fires its callbacks only when
 * disassemblecomplete is called. A disabled button is dimmed again after each reassembly.
 */
using UnityEngine;
using System;

public class GlobalButton : MonoBehaviour
{
	[Header("Icon Title")]
	public string title;

	[Header("Title on Top?")]
	public bool titleOnTop = false;

	[Header("Icon Sprite")]
	public Sprite sprite;

	[Header("Optional Glow Sprite")]
	public Sprite glowSprite;
	
	[Header("Button Type")]
	public ButtonType buttonType = ButtonType.GLOW;
	
	public enum ButtonType{GLOW,RADIO,AUTO_DISASSEMBLE};

	[Header("Initial Visible")]
	public bool showOnLoad = false;
	
	[Header("Callbacks")]
	public GameObject CallbackObject;
	public string CallbackFunction;
	public string CallbackMessage;
	public string PlayBling; //plays bling on tapped, overrides callback

	[Header("Order on Layer for Sprites -1 to use default")]
	public int orderInLayer = -1;

	[Header("DO NOT TOUCH THESE")]
	public GameObject button;
	public SpriteRenderer icon;
		
	public GlobalTickerText ticker;
	public GlobalTickerText ticker_ab;
		
	public GameObject glowGO;
		
	private Action<Boolean> callback = null;
		
	private bool started = false;

	private bool _enabled = true;

	
	// Initialization
	void Start()
	{
		icon.sprite = sprite;

		// Negating the y offsets mirrors both title tickers to the other side of the icon.
		if (titleOnTop) {
						Vector3 p = ticker.transform.localPosition;
						p.y *= -1;
						ticker.transform.localPosition = p;
			
						p = ticker_ab.transform.localPosition;
						p.y *= -1;
						ticker_ab.transform.localPosition = p;
		}

		// The icon takes orderInLayer, the back is drawn one below it and the glow one above, so
		// the glow draws over the icon.
		if (orderInLayer > -1) {
			
			icon.sortingOrder = orderInLayer;
			
			button.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer - 1;
			
			glowGO.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer + 1;
				
		}
	}
	
	// Update is called once per frame
	void Update()
	{	
		// Runs once, on the first Update.
		if (!started) {
			
			if(showOnLoad)
			{
				BlingMaster.PlayBling("GlobalButtonAssemble",button);
			}
			
			started = true;
		}
		
		
	}
	
	public bool Active
	{
		get{
			// The active state is stored on the icon's GlobalButtonIcon; setting it also updates
			// both tickers.
			return icon.GetComponent<GlobalButtonIcon>().Active;
		}
		set{
			icon.GetComponent<GlobalButtonIcon>().Active = value;
			ticker.Active  = value;
			ticker_ab.ActiveSubtitle = value;
		}
	}

		/// <summary>
		/// Sets the delegate without playing the assemble animation.
		/// </summary>
		public void add(Action<Boolean> callback_)
		{
				callback = callback_;
		}
	
		public void show(Action<Boolean> callback_)
		{
				callback = callback_;
				BlingMaster.PlayBling ("GlobalButtonAssemble", button);
		}

		/// <summary>
		/// Keeps whatever delegate was set earlier.
		/// </summary>
		public void show()
		{
				
				BlingMaster.PlayBling ("GlobalButtonAssemble", button);
		}
	
		public Boolean tapped()
		{				
				SoundService.Play ("GenericButton");
		
				// AUTO_DISASSEMBLE defers the callbacks to disassemblecomplete, RADIO glows and
				// fires now, and GLOW fires now and is the only type that returns false.
				if (buttonType == ButtonType.AUTO_DISASSEMBLE) {
						hide ();
						return true;
				} else if (buttonType == ButtonType.RADIO) {
						glow ();
						executeCallbacks ();
						return true;
				} else {				
						executeCallbacks ();
						return false;
				}				
		}
	
	/// <summary>
	/// The back is not disassembled here; iconHideComplete does that after the icon has hidden.
	/// </summary>
	public void hide()
	{
		unglow();
		ticker.disassemble();
		ticker_ab.disassemble();
		icon.GetComponent<GlobalButtonIcon>().hide();
	}

	public void iconHideComplete()
	{
		button.GetComponent<GlobalButtonBack>().disassemble();
	}
	
	void executeCallbacks()
	{
		// Order of precedence: the delegate first, then the PlayBling animation (on CallbackObject
		// when it is set, otherwise the global form), then SendMessage with or without
		// CallbackMessage. DontRequireReceiver means a missing method raises no error.
		if (callback != null) {
		        callback(true);
		}
		else if (PlayBling.Length > 0) {
			//optionally play bling
			if (CallbackObject != null && PlayBling.Length > 0) {
				//play bling on object
				BlingMaster.PlayBling(PlayBling,CallbackObject);
			}
			else {
				BlingMaster.PlayBling(PlayBling);
			}
		}
		else if (CallbackObject != null && CallbackFunction.Length > 0) {
			//execute normal callback
			if (CallbackMessage.Length > 0) {
				//has message
				CallbackObject.SendMessage(CallbackFunction,CallbackMessage,SendMessageOptions.DontRequireReceiver);
			}
			else {
				CallbackObject.SendMessage(CallbackFunction,SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void disassemblecomplete()
	{	
		if (buttonType == ButtonType.AUTO_DISASSEMBLE) {
			executeCallbacks();	
		}
	}

	public void assemblecomlete(){		
		Active = true;
		
		// Reapplies the dim after assembly when the button was disabled.
		if (!_enabled) {			
			disable();
		}
	}

	public void assmbleText()
	{
		ticker.assemble (title,false);
		ticker_ab.assemble (title,true);
	}

	public void show(Sprite sprite_, string title_, Action<Boolean> callback_)
	{
		// Forces AUTO_DISASSEMBLE, so this button hides on tap before calling back. The title is
		// replaced only when a sprite is also given.
		buttonType = ButtonType.AUTO_DISASSEMBLE;
		
		callback = callback_;
		
		if (sprite_ != null) {
			icon.sprite = sprite_;
			
			if (title_ != null) {
				title = title_;
			}
		}
		
		show ();
	}
	
	public void glow()
	{
		BlingMaster.PlayBling ("GlobalGlowShow", glowGO);
	}
	
	public void unglow()
	{
		BlingMaster.PlayBling ("GlobalGlowHide", glowGO);
	}

	public void pulse()
	{
		BlingMaster.PlayBling ("GlobalGlowPulse", glowGO);
	}
	
	public void unpulse()
	{
		BlingMaster.StopBling ("GlobalGlowPulse", glowGO);
		unglow ();			
	}

	public void disable()
	{
		BlingMaster.PlayBling("DIM",icon.gameObject);
		BlingMaster.PlayBling("DIM",button);
		BlingMaster.PlayBling("DIM",ticker.gameObject);	
		BlingMaster.PlayBling("DIM",ticker_ab.gameObject);
		
		// enable only clears this flag and does not undo the dim animations.
		_enabled = false;
	}		
	
	public void enable()
	{
		_enabled = true;
	}
}
