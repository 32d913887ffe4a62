/*
 * A panel that slides up from one height below its rest and fades in, spinning an icon at props.f2
 * degrees per second. transitionOff slides it up past its height while fading to OffAlpha, then
 * shows a checkmark and plays sound 1. fire shows the same checkmark and plays the same sound
 * without moving the panel. Update advances the shared timer for 0.5 s and stops the spin when
 * that slide ends with the base off_count above zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalleRia;

public class CountdownLongLogic : ConnectivityUIBase
{

    public Image checkmark;
	public COREAudioPlayer audioplayer;
	

    public CanvasGroup cg;

    public RectTransform content_rt;

    public Transform rotatingIcon;
    Vector3 rot = Vector3.zero;
    float speed = 1;

    Vector3 dest_pos;
    Vector3 start_pos;
    Vector3 orginal_dest_pos;

    //End Countdown side
    float count = 25f;

    float start_alpha;
    float dest_alpha = 1f;

    bool transition;
    float timer;

    bool rotate;

    void Awake()
    {
        dest_pos = content_rt.transform.localPosition;
        orginal_dest_pos = dest_pos;
        start_pos = content_rt.transform.localPosition;
        start_pos.y -= content_rt.sizeDelta.y;
    }

    void Update()
    {
        if (rotate) { 
            rot.z = Time.deltaTime * speed;
            rotatingIcon.Rotate(rot);
        }

        if (transition)
        {
            timer += Time.deltaTime;

            cg.alpha = alpha(start_alpha, dest_alpha, timer, .25f);
            content_rt.transform.localPosition = move(start_pos, dest_pos, timer, .5f);

            if (timer > .5f)
            {
                transition = false;

                // The spin stops only after the slide-out has finished, so the icon keeps turning
                // while the panel leaves.
                if (off_count > 0)
                {
                    rotate = false;
                }
            }
        }
    }

    public override void initialize()
    {
        base.initialize();

        checkmark.gameObject.SetActive(false);

        count = props.f1;
        speed = props.f2;

        cg.alpha = 0f;
    }

    public override void transitionOn()
    {
        base.transitionOn();

        start_alpha = cg.alpha;
        dest_alpha = 1f;

        // After a transitionOff has raised dest_pos, the slide-in starts from the current position
        // and returns to rest.
        if (dest_pos != orginal_dest_pos)
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos = orginal_dest_pos;
        }

        transition = true;
        timer = 0f;

        rotate = true;
    }

    public override void transitionOff()
    {
        base.transitionOff();

        start_alpha = cg.alpha;
        dest_alpha = OffAlpha;

        // If a slide-in is still running, dest_pos is still at rest, so the panel rises 1.05
        // heights above rest; otherwise it rises that far from where it stands.
        if (transition)
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos.y += content_rt.sizeDelta.y + (content_rt.sizeDelta.y * .05f);
        }
        else
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos = start_pos;
            dest_pos.y += content_rt.sizeDelta.y + (content_rt.sizeDelta.y * .05f);
        }

        timer = 0f;
        transition = true;

        // The activeInHierarchy check plays the checkmark and its sound once, whether fire or
        // transitionOff comes first. initialize hides the checkmark again.
        if (!checkmark.gameObject.activeInHierarchy)
        {
            checkmark.gameObject.SetActive(true);
			audioplayer.Play(1);
        }
    }

    public override void fire () {
        
        if (!checkmark.gameObject.activeInHierarchy)
        {
            checkmark.gameObject.SetActive(true);
            audioplayer.Play(1);
        }
    }
}
