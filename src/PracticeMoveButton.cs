/*
 * Sends a robot walk command when pressed, using this button's direction and step count, at most
 * once every two seconds. Pressing enlarges the sprite and makes it fully opaque; releasing, on or
 * off the button, restores the original scale and the translucent tint.
 */
using UnityEngine;

public class PracticeMoveButton : MonoBehaviour
{
	private Vector3 original_scale;
	private Vector3 pressedScale = new Vector3(1.3f, 1.3f, 1.0f);
	private SpriteRenderer sr;
	private Color whiteColor = Color.white;
	/// <summary>
	/// An alpha of 120 out of 255 gives the idle, semi-transparent look.
	/// </summary>
	private Color tcolor = new Color32( 255, 255, 255, 120 );
	private float last_tap;

	void Awake()
	{
		original_scale = transform.localScale;
		sr = GetComponent<SpriteRenderer>();
		sr.color = tcolor;
		
	}
	
	void Start ()
	{
			TapService2D.Subscribe(gameObject);
	}
	
	void OnDestroy ()
	{
			TapService2D.Unsubscribe(gameObject);
	}
	
	public RobotDeviceCommand.WalkingDirection direction;
	public int steps = 10;
	public virtual void tapDownOn()
	{

        transform.localScale = pressedScale;
		sr.color = whiteColor;

        // A press within two seconds of the last sent walk still shows the pressed look but sends
        // no command.
        if (Time.realtimeSinceStartup - last_tap > 2.0f)
        {
            last_tap = Time.realtimeSinceStartup;
            // The cast keeps only the low eight bits, so steps must stay within 0 to 255 to be
            // sent as set.
            RobotDeviceCommand.Walk(direction, (byte)steps);
        }
    }
	
	public virtual void tapUpOn()
	{
		transform.localScale = original_scale;
		sr.color = tcolor;
        
	}
	
	public virtual void tapUpOff()
	{
		transform.localScale = original_scale;
		sr.color = tcolor;
	}
}
