/*
 * A tappable sprite button: Start subscribes its object to TapService2D, and three public virtual
 * handlers cover a press, a release on the button and a release off it. A press lights an optional
 * Glow child and plays a bling and a tap sound. A release on the button hides the glow, plays
 * blings and sends CallbackFunction to CallbackObject, while a release off it only hides the glow.
 * enable(false) makes all three handlers return at once, and isOn swaps the button's own sprite
 * between its normal and glow looks.
 */
using UnityEngine;

/*
 *
 * The default button. It's a generic tap handler with support for simple glow
 * Variations of the Glow are also available by overriding 
 * the methods tapDownOn, tapUpOff and tapUpOn
*/
public class SimpleButton : MonoBehaviour 
{
    public bool PrintDebug;
    public GameObject CallbackObject;
    public string CallbackFunction;
    public string CallbackMessage;
    public string PlayBling;
    public string TapSound = "MM_ButtonSelect";


    public string tapDownBling = string.Empty; 
    public string tapUpBling = string.Empty; 
    public string tapOffBling = string.Empty; 

	protected GameObject goGlow;
	protected SpriteRenderer srGlow;
	protected bool bDisabled;

    // extra for toggle 
    protected Sprite normal_sprite;
    protected Sprite glow_sprite;
    protected SpriteRenderer srNormal;

    virtual public void Awake()
  	{

		// The Glow child is optional; when present, its renderer starts hidden and its sprite
		// becomes the on look used by isOn.
		Transform glow = FindTransform.findChild (transform, "Glow"); 
        if (glow != null)
        {
            goGlow = glow.gameObject;
            srGlow = goGlow.GetComponent<SpriteRenderer>();
            if (srGlow != null)
            {
                srGlow.enabled = false;
            }
            glow.gameObject.AddComponent<BlingRenderControl>();
            glow_sprite = srGlow.sprite; 
        }
        // The button's own SpriteRenderer is required, since its starting sprite is kept here as
        // the off look.
        srNormal = gameObject.GetComponent<SpriteRenderer>();
        normal_sprite = srNormal.sprite; 
         
    }

    virtual public void Start()
  	{
		TapService2D.Subscribe( gameObject ); 
  	}

    virtual public void Update()
  	{
  	}

    public bool isOn
    {
        // Reports on only while the shown sprite is the glow sprite.
        get { return srNormal.sprite == glow_sprite; }
        set
        {
            if (value == true)
            {
                srNormal.sprite = glow_sprite;
            }
            else
            {
                srNormal.sprite = normal_sprite; 
            }
        }
    }

    public virtual void tapDownOn()
    {
        if (bDisabled)
        {
            return;
        }
        if (PrintDebug)
        {
			Debug.Log ("Simple Button on " + transform.name + " Has been TapDown"); 
		}
        if (srGlow != null)
        {
            srGlow.enabled = true;
        }
        // Each bling is played only when its name is non-empty, with this button as the target.
        if (tapDownBling.Length > 0)
        {
            BlingMaster.PlayBling(tapDownBling, gameObject);
        }
        if (!string.IsNullOrEmpty(TapSound))
        {
            SoundService.Play(TapSound);
        }
    }

    public virtual void tapUpOn()
    {
        if (bDisabled)
        {
            return;
        }
        if (srGlow != null)
        {
            srGlow.enabled = false;
        }

        if (tapUpBling.Length > 0)
        {
            BlingMaster.PlayBling(tapUpBling, gameObject);
        }

        if (CallbackObject != null)
        {
            if (PlayBling != null && PlayBling.Length > 0)
            {
                // PlayBling is tried on the callback object first and, when that reports it
                // unhandled, played without a target.
                bool bHandled = BlingMaster.PlayBling(PlayBling, CallbackObject);
                if (bHandled == false)
                {
                    BlingMaster.PlayBling(PlayBling);
                }
            }

            if (CallbackFunction != null)
            {
                // An empty CallbackMessage sends the call with no argument; DontRequireReceiver
                // keeps a missing method from raising an error.
                if (CallbackMessage == null || CallbackMessage.Length == 0)
                {
                    CallbackObject.SendMessage(CallbackFunction, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    CallbackObject.SendMessage(CallbackFunction, CallbackMessage, SendMessageOptions.DontRequireReceiver);
                }

            }
        }
        else
        {
            // Without a callback object the same bling fallback runs against the button itself.
            if (PlayBling != null && PlayBling.Length > 0)
            {
                bool bHandled = BlingMaster.PlayBling(PlayBling, gameObject);
                if (bHandled == false)
                {
                    BlingMaster.PlayBling(PlayBling);
                }
            }
        }
	}
  
  	public virtual void tapUpOff()
  	{
        if (bDisabled)
        {
            return;
        }
        if (srGlow != null)
        {
            srGlow.enabled = false;
        }
        if (tapOffBling.Length > 0)
        {
            BlingMaster.PlayBling(tapOffBling, gameObject);
        }
    }

    public void enable(bool bOn)
    {
        bDisabled = !bOn;
    }
}
