/*
 * A button that assembles in two stages of 0.15 s each: first the back image widens from zero
 * width, then the text grows from zero height. Its collider turns on only when both stages are
 * done. Disassembly runs the stages in reverse and then sets the canvas group alpha to 0.
 * transitionOn schedules assemble after 1 s, and transitionOff cancels any pending assemble and
 * disassembles. The visible flag keeps a repeated call from restarting either one. Touch down
 * shows the glow sprite; touch up runs invoke, plays sound 0 and restores the normal sprite.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalleRia;

public class CFLongButtonLogic : ConnectivityUIBase
{
    public ZalleRia.Localize text;
    public Transform backImage;

    public COREAudioPlayer audioplayer;

    public CanvasGroup cg;

    public Sprite glow;

    private Sprite normal;
    public UnityEngine.UI.Image image;
    //state
    private float duration;
    private float timer;

    private bool _assemble;
    private bool animating_back;
	//FOR AUTOPLAY
	public bool playOnAwake;
	private bool _playedOnAwake;
	
	private bool transitioning;

    private bool visible;

    private BoxCollider bc;

    private float text_assembled_duration = .15f;
    private float back_assembled_duration = .15f;

    private Vector3 text_start_scale = Vector3.zero;
    private Vector3 back_start_scale = Vector3.zero;

    private Vector3 text_dest_scale = Vector3.zero;
    private Vector3 back_dest_scale = Vector3.zero;

    private void Awake()
    {
        // The collider stays off until assembly finishes, so an unfinished or hidden button cannot
        // be pressed.
        bc = backImage.gameObject.GetComponent<BoxCollider>();
        bc.enabled = false;

        normal = image.sprite;
    }

    // Use this for initialization
    void Start()
    {
		if (playOnAwake)
		{
			props.key = "Untitled";
			initialize();
		}
    }

    // Update is called once per frame
    void Update()
    {
		// Autoplay schedules assembly once, on the first Update, without going through
		// transitionOn or the visible flag.
		if (playOnAwake && !_playedOnAwake)
        {
			Invoke("assemble", 1f);
			_playedOnAwake = true;
		}
		
		if (transitioning) {
            // ratio counts from 0 at timer to 1 at duration. Vector3.Lerp clamps above 1, and each
            // stage ends on the first frame past 1 by snapping to its exact scale; with duration
            // 0.15, a frame 0.18 s in gives ratio 1.2.
            float ratio = (Time.time - timer) / duration;

            if (ratio < 0) {
                ratio = 0f;
            }

            if (_assemble) { //assembling the button on screen
                if (animating_back) {
                    backImage.localScale = Vector3.Lerp(back_start_scale, back_dest_scale, ratio);

                    // When the back finishes, the clock restarts for the text stage.
                    if (ratio > 1) {
                        backImage.localScale = back_dest_scale;
                        animating_back = false;
                        duration = text_assembled_duration;
                        timer = Time.time;
                    }
                }
                else {
                    text.transform.localScale = Vector3.Lerp(text_start_scale, text_dest_scale, ratio);

                    if (ratio > 1) {
                        text.transform.localScale = text_dest_scale;
                        timer = 0;
                        transitioning = false;
                        bc.enabled = true;
                    }
                }
            }
            else { // disassembling the button from screen
                if (animating_back) {
                    backImage.localScale = Vector3.Lerp(back_dest_scale, back_start_scale, ratio);

                    // Shrinking the back is the last stage of disassembly, and alpha 0 then hides
                    // the button.
                    if (ratio > 1) {
                        backImage.localScale = back_start_scale;
                        timer = 0;
                        transitioning = false;
                        cg.alpha = 0f;
                    }
                }
                else {
                    text.transform.localScale = Vector3.Lerp(text_dest_scale, text_start_scale, ratio);

                    // When the text has collapsed, the clock restarts and the back stage begins.
                    if (ratio > 1) {
                        text.transform.localScale = text_start_scale;
                        timer = Time.time;
                        animating_back = true;
                        duration = back_assembled_duration;
                    }
                }
            }
		}
    }

    public override void transitionOn()
    {
		if (props.id == "CONTINUE") {
			Debug.Log(props.id + "transitionOn()");
		}
        if (!visible)
        {
            visible = true;
            base.transitionOn();
            Invoke("assemble", 1f);
        }
    }

    public override void transitionOff()
    {
        if (visible)
        {
            visible = false;
            base.transitionOff();
            // Cancelling removes an assemble still waiting from transitionOn, which would
            // otherwise rebuild the button after it had been taken off.
            CancelInvoke("assemble");
            disassemble();
        }
    }

    void disassemble()
    {
        bc.enabled = false;

        _assemble = false;
        timer = Time.time;
        transitioning = true;
        animating_back = false;
    }

    void assemble()
    {
        _assemble = true;

        cg.alpha = 1f;

        animating_back = true;
        duration = back_assembled_duration;

        // Both parts reset to their collapsed scales, so assembly starts from nothing even if a
        // disassembly was part way through.
        text.transform.localScale = text_start_scale;
        backImage.localScale = back_start_scale;

        timer = Time.time;
        transitioning = true;
    }

    public override void initialize()
    {
        base.initialize();

        text.text = props.key;

        // Each start scale is the current scale with the text's height or the back's width set to
        // zero. The destinations are the current scales, so initialize must run while both parts
        // are at full size.
        text_start_scale = text.transform.localScale;
        text_start_scale.y = 0f;
        back_start_scale = backImage.localScale;
        back_start_scale.x = 0f;

        text_dest_scale = text.transform.localScale;
        back_dest_scale = backImage.localScale;

        text.transform.localScale = text_start_scale;
        backImage.localScale = back_start_scale;

        cg.alpha = 0f;

        duration = text_assembled_duration;
    }

    public void OnTouchUp() {
        invoke();
        audioplayer.Play(0);
        image.sprite = normal;
    }

    public void OnTouchDown() {
        image.sprite = glow;
    }

    public void OnTouchHold() {
    }

    /// <summary>
    /// Replaces every occurrence of pattern in the text currently shown, not in props.key.
    /// </summary>
    public override void replace(string pattern, string replace_with)
    {
        text.text = text.text.Replace(pattern, replace_with);
    }

}
