/*
 * Text panel that slides up into place while fading in. It slides further up out of place while
 * fading to the dimmed or hidden alpha, and its text comes from its props keys.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;

public class TextSquareLogic : ConnectivityUIBase {

    public Localize text;
    public CanvasGroup cg;
    public RectTransform content_rt;


    private Vector3 dest_pos;
    private Vector3 start_pos;
    private Vector3 orginal_dest_pos;

    private float dest_alpha = 1f;
    private float start_alpha;

    private bool transition;
    private float timer;

    void Awake()
    {
        dest_pos = content_rt.transform.localPosition;
        orginal_dest_pos = dest_pos;
        start_pos = content_rt.transform.localPosition;
        // The first transitionOn starts one panel height below the resting position.
        start_pos.y -= content_rt.sizeDelta.y;
    }

	// Use this for initialization
	void Start () 
    {
      
	}

	
	// Update is called once per frame
	void Update () 
    {

        if (transition)
        {
            timer += Time.deltaTime;

            // The fade finishes in 0.25 s because the lerp clamps, while the slide takes 0.5 s.
            cg.alpha = alpha(start_alpha, dest_alpha, timer, 0.25f);
            content_rt.transform.localPosition = move(start_pos, dest_pos, timer, 0.5f);

            if (timer > 0.5f)
            {
                transition = false;
            }
        }

	}

    public override void transitionOn()
    {
        base.transitionOn();
        // dest_pos differs only after a transitionOff, and in that case the panel returns from
        // wherever it is now.
        if (dest_pos != orginal_dest_pos)
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos = orginal_dest_pos;
        }
        start_alpha = cg.alpha;
        dest_alpha = 1.0f;
        transition = true;
        timer = 0f;

    }

    public override void transitionOff()
    {
        base.transitionOff();

        start_alpha = cg.alpha;
        // OffAlpha is read after base.transitionOff has raised off_count, so the first off gives
        // 0.30.
        dest_alpha = OffAlpha;

        if (transition)
        {
            start_pos = content_rt.transform.localPosition;
            // Mid-transition the 1.05-height offset is added to the current target; for example, a
            // height of 100 pushes it 105 units higher.
            dest_pos.y += content_rt.sizeDelta.y + content_rt.sizeDelta.y * 0.05f;
        }
        else
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos = start_pos;
            dest_pos.y += content_rt.sizeDelta.y + content_rt.sizeDelta.y * 0.05f;

        }

        timer = 0f;
        transition = true;
    }

    public override void initialize()
    {
        base.initialize();
        text.text = props.key;
        cg.alpha = 0f;
    }

    public override void replace()
    {
        string s = LocalService.Text(props.key);

        // Without key2 the localized text is not applied, and the text keeps its earlier value.
        if (props.key2.Length > 0)
        {
            text.text = s.Replace(props.key2, props.key3);
        }
    }

    public override void replace(string pattern, string replace_with)
    {
        text.text = text.text.Replace(pattern, replace_with);
    }
}
