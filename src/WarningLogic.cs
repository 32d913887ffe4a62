/*
 * Animated warning image that cycles its sprites at fps and slides horizontally between an
 * off-position x from props.f2 and its original position. It becomes visible as the slide in
 * starts and transparent when the slide out ends.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
public class WarningLogic : ConnectivityUIBase {

    public Sprite[] sprites;
    public Image image;
    public float fps = 15.0f;
    
    private float duration = 0.5f;

    private float timer;
    private int current = 0;


    private Vector3 dest_pos;
    private Vector3 start_pos;
    private Vector3 original_pos;

    private float slide_timer;

    private bool sliding;

    private Transform image_t;
    private bool visible = false;

    public CanvasGroup cg;

    void Awake()
    {
        image_t = image.transform;
        original_pos = image_t.localPosition;

    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // At 15 fps a new sprite appears every 1/15 s, about 0.067 s, wrapping to the first sprite
        // after the last.
        if (Time.time - timer > (1.0f / fps))
        {
            current++;

            if (current == sprites.Length)
            {
                current = 0;
            }

            image.sprite = sprites[current];

            timer = Time.time;
        }

        if (sliding)
        {
            float d = (Time.time - slide_timer) / duration;

            image_t.localPosition = Vector3.Lerp(start_pos, dest_pos, d);

            // Lerp already clamps, so this step snaps the position exactly and hides the image
            // only after a slide out.
            if (d > 1.0f)
            {
                slide_timer = 0f;
                sliding = false;
                image_t.localPosition = dest_pos;

                if (!visible)
                {
                    cg.alpha = 0.0f;
                }

            }

        }

	}

    public override void transitionOn()
    {

        // Repeated calls while visible do nothing, and base.transitionOn runs only here, while
        // transitionOff always calls its base.
        if (!visible)
        {
            cg.alpha = 1.0f;
            visible = true;

            base.transitionOn();

            dest_pos = original_pos;
            start_pos = original_pos;
            // Starts at x = props.f2 and slides back to the original position over duration.
            start_pos.x = props.f2;

            image_t.localPosition = start_pos;

            slide_timer = Time.time;
            sliding = true;
        }
    }

    public override void transitionOff()
    {
        base.transitionOff();

        if (visible)
        {

            visible = false;

            dest_pos = original_pos;
            dest_pos.x = props.f2;

            start_pos = image_t.localPosition;

            slide_timer = Time.time;
            sliding = true;
        }
    }

    public override void initialize()
    {
        base.initialize();
        start_pos = original_pos;
        start_pos.x = props.f2;
        image_t.localPosition = start_pos;
        cg.alpha = 0.0f;

        // Only a positive props.f1 overrides the inspector fps.
        if (props.f1 > 0f)
        {
            fps = props.f1;
        }
    }
}
