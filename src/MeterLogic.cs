/*
 * A panel that slides up into place and fades in, and slides up past its height while fading to
 * OffAlpha, with a 0.5 s move and a 0.25 s fade driven by one timer. Update copies props.f1 into
 * the pip's fillAmount every frame, so the meter follows whatever code writes f1. replace shows
 * the localized text for props.key, with props.key2 replaced by props.key3 when key2 is not empty.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalleRia;

public class MeterLogic : ConnectivityUIBase
{

    public Localize text;
    public Image pip;
    
    public CanvasGroup cg;

    public RectTransform content_rt;

    Vector3 dest_pos;
    Vector3 start_pos;
    Vector3 orginal_dest_pos;

    float start_alpha;
    float dest_alpha = 1f;

    bool transition;
    float timer;

    private void Awake()
    {
        dest_pos = content_rt.transform.localPosition;
        orginal_dest_pos = dest_pos;
        start_pos = content_rt.transform.localPosition;
        start_pos.y -= content_rt.sizeDelta.y;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (transition)
        {
            timer += Time.deltaTime;

            cg.alpha = alpha(start_alpha, dest_alpha, timer, .25f);
            content_rt.transform.localPosition = move(start_pos, dest_pos, timer, .5f);

            if (timer > .5f)
            {
                transition = false;
            }
        }

        // This runs whether or not a transition is active; Image clamps fillAmount to the range 0
        // to 1.
        pip.fillAmount = props.f1;
    }

    public override void transitionOn()
    {
        base.transitionOn();

        start_alpha = cg.alpha;
        dest_alpha = 1f;

        // After a transitionOff has raised dest_pos, the slide-in starts from the current position
        // and ends at rest.
        if (dest_pos != orginal_dest_pos)
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos = orginal_dest_pos;
        }

        transition = true;
        timer = 0f;
    }

    public override void transitionOff()
    {
        base.transitionOff();

        start_alpha = cg.alpha;
        dest_alpha = OffAlpha;

        // If a slide-in is still running, the rise is measured from rest; otherwise it is measured
        // from the current position. A 40-high panel rises 42.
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
    }

    public override void initialize() {
        base.initialize();

        // initialize shows props.key unchanged; only replace looks it up through LocalService.
        text.text = props.key;

        cg.alpha = 0f;
    }

    public override void replace() {
        string tstring = LocalService.Text(props.key);

        // For example, localized "Signal {0}" with key2 "{0}" and key3 "80%" shows "Signal 80%".
        if (props.key2.Length > 0)
        {
            text.text = tstring.Replace(props.key2, props.key3);
        }
        else {
            text.text = tstring;
        }
    }
}
