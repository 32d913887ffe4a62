/*
 * Turns a tap on a head picture into a robot gaze command and moves a finger marker to the tapped
 * spot. Without a ForcedButton it measures the tap against the sprite's pixel size; with one it
 * clamps the button's last point onto the BoxCollider and measures against the box size. Either
 * way the offset from the centre becomes left-right and up-down values from 0 to 100, and a Gaze
 * command is sent at most once per half second. PassedHeadPOS sets the finger from given values,
 * and Update copies FingerPOS onto the finger every frame.
 */
using UnityEngine;

public class PracticeHeadControl : MonoBehaviour {
	public bool acceptInput = false;
    public bool PlayBlings;
    public SpriteRenderer sr;

    public SpriteRenderer fingerSprite;
    public Transform finger;
    private ForcedButton MyForceButton;
    private BoxCollider MyBox;
    public Vector3 FingerPOS;
    private float xUnit = 1f; 
    private float yUnit = 1f;

    private float last_tap;

    public float width = 0f;
    public float hight = 0f;

    private float halfWidth;
    private float halfHight;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        fingerSprite = finger.GetComponent<SpriteRenderer>();
        MyForceButton = GetComponent<ForcedButton>();
        MyBox = GetComponent<BoxCollider>();

        if (MyBox)
        {
             xUnit = MyBox.size.x / 100f;
            yUnit = MyBox.size.y / 100f;
        }
    }

    // Use this for initialization
    void Start()
    {
        // halfWidth and halfHight set here are used by PassedHeadPOS and by the ForcedButton path
        // in tapUpOn.
        if (MyForceButton == null)
        {
            width = sr.sprite.rect.width;
            hight = sr.sprite.rect.height;
            halfHight = hight / 2f;
            halfWidth = width / 2f;
        }
        else
        {
            width = MyBox.size.x;
            hight = MyBox.size.y;
            halfHight = hight / 2f;
            halfWidth = width / 2f;
            
        }

        
        UpdateAcceptInput( acceptInput );
        // Registers with TapService2D; OnDestroy unregisters the same object.
        TapService2D.Subscribe(gameObject);
    }
    
    void OnDestroy()
    {
        TapService2D.Unsubscribe(gameObject);
    }

    public virtual void tapDownOn()
    {
    }
	

	// Update is called once per frame
	public void Update () {

        finger.localPosition = FingerPOS;
	
	}

	public void UpdateAcceptInput( bool State)
	{
		acceptInput = State;

        // When PlayBlings is set, both the head and the finger renderers follow the new state;
        // otherwise only the flag changes.
        if (PlayBlings)
        {
            if (acceptInput)
            {
                sr.enabled = acceptInput;
                fingerSprite.enabled = acceptInput;
            }
            else
            {
                sr.enabled = acceptInput;
                fingerSprite.enabled = acceptInput;
            }
        }
	}
	
	public virtual void tapUpOn()
	{
        
        if (acceptInput)
        {
            var picture_w = 0f;
            var picture_h = 0f;
            var lrf = 0f;
            var udf = 0f;
            Vector2 pos = new Vector2(0f, 0f);
             

            if (MyForceButton == null)
            {

                picture_w = sr.sprite.rect.width;
                picture_h = sr.sprite.rect.height;


                pos = TapService2D.TappedPositionUpOff(false);
                var width_half = picture_w / 2f;
                var height_half = picture_h / 2f;

                // Maps the centre to 50 and the edges to 0 and 100; with a 200-pixel-wide sprite,
                // a tap 50 pixels right of centre gives 50 + 50 * 0.5 = 75.
                lrf = 50f + 50f * (pos.x / width_half);
                udf = 50f + 50f * (pos.y / height_half);

                FingerPOS = new Vector3(pos.x, pos.y, 0f);
            }
            else
            {
                Debug.Log("/////////////////////////////////");
                Debug.Log("Point = " + MyBox.ClosestPointOnBounds(MyForceButton.LastPoint).ToString());
                Debug.Log("Center = " + MyBox.bounds.center.ToString());
                Debug.Log("Size = " + MyBox.bounds.size.ToString());
                Debug.Log("Min = " + MyBox.bounds.min.ToString());
                Debug.Log("Max = " + MyBox.bounds.max.ToString());


                // Clamps the stored point onto the box, then reads it back in the finger's local
                // space so it can be scaled by the half box size.
                Vector3 point = MyBox.ClosestPoint( MyForceButton.LastPoint);
                finger.position = point;

                point = finger.localPosition;
                FingerPOS = finger.localPosition;

                Debug.Log("finger.localPosition = " + finger.localPosition.ToString());

                pos.x = finger.localPosition.x;
                pos.y = finger.localPosition.y;

                pos.x = pos.x / halfWidth;
                pos.y = pos.y / halfHight;

                Debug.Log("pos = " + pos.ToString());

                lrf = 50f + pos.x * 50f;
                udf = 50f + pos.y * 50f;

                Debug.Log("lrf = " + lrf.ToString());
                Debug.Log("udf = " + udf.ToString());
            }

            // The byte cast truncates toward zero, so 74.9 becomes 74.
            byte LR = (byte)lrf;
            byte UD = (byte)udf;

            // A tap within half a second of the last sent gaze only logs and sends nothing.
            if (Time.realtimeSinceStartup - last_tap > 0.5f)
            {
                last_tap = Time.realtimeSinceStartup;
                RobotDeviceCommand.Gaze(LR, UD, 500);
                Debug.Log("LR = " + LR + " UD = " + UD + " " + pos.ToString() + " " + width + " x " + hight);
            }
            else
            {
                Debug.Log("Skip Gaze , withing 2 seconds");
            }
        }
        
    }

    /// <summary>
    /// Treats 0 as the centre and 50 as the edge; an LR of 25 with halfWidth 100 places the finger
    /// 50 units right of centre.
    /// </summary>
    public void PassedHeadPOS(int UD, int LR)
    {
        Vector3 pos = new Vector3( LR / 50f * halfWidth, UD / 50f * halfHight, 0f);
        FingerPOS = pos;
    }
}
