/*
 * Builds a list of rows from the newline-separated text in props.key3, cloning a template row for
 * each line. When a row is tapped, its name goes into props.key2 and only that row is highlighted.
 * transitionOn slides the panel into its resting place while fading it in. transitionOff disables
 * the rows and slides the panel up past its own height while fading to OffAlpha. Update advances
 * one shared timer and passes it to the base alpha and move helpers until 0.5 s have passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;

public class CFListboxLogic : ConnectivityUIBase
{
    public GameObject template;
    public CanvasGroup cg;
    public RectTransform content_rt;
    public RectTransform listbox_content_rt;

    Vector3 dest_pos;
    Vector3 start_pos;
    Vector3 orginal_dest_pos;

    private List<CFListboxItem> children = new List<CFListboxItem>();

    float start_alpha;
    float dest_alpha = 1f;

    bool transition;
    float timer;

    private void Awake()
    {
        // The resting position is captured once. The start sits one panel height lower, so the
        // first transitionOn slides the panel up into place.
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

            // The transition ends on the 0.5 s movement time; the fade is given the shorter 0.25
            // s.
            if (timer > .5f)
            {
                transition = false;
            }
        }
    }

    public override void transitionOn()
    {
        base.transitionOn();

        start_alpha = cg.alpha;
        dest_alpha = 1f;

        // After a transitionOff has raised dest_pos, the slide starts from wherever the panel is
        // now and returns to rest. On the first call dest_pos still equals the resting spot, so
        // the start set in Awake is used.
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

        // Disabling the rows' colliders stops the selection from changing while the list leaves.
        // replace makes fresh clones from the template.
        for (int i = 0; i < children.Count; ++i)
        {
            children[i].disable();
        }

        start_alpha = cg.alpha;
        dest_alpha = OffAlpha;

        // If a slide-in is still running, dest_pos still holds the resting spot, so the panel goes
        // 1.05 panel heights above it; a panel 100 high ends 105 above rest.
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

    public override void initialize()
    {
        base.initialize();

        cg.alpha = 0f;
    }

    void clear()
    {
        for (int i = 0; i < children.Count; ++i)
        {
            if (children[i] != null)
            {
                Destroy(children[i].gameObject);
            }
        }
        children.Clear();

        // The template is reactivated so that replace clones it in the active state; replace hides
        // it again once the rows are built.
        template.SetActive(true);
    }

    void callback(TouchCatcher.TouchState ts, GameObject g)
    {
        if (ts == TouchCatcher.TouchState.UP)
        {
            unselectAll();

            // Each row's object name is set to its line of text, so props.key2 receives the chosen
            // entry.
            props.key2 = g.name;
            g.GetComponent<CFListboxItem>().select();
        }
    }

    void unselectAll()
    {
        for (int i = 0; i < children.Count; ++i)
        {
            children[i].unselect();
        }
    }

    void setcallback(GameObject g)
    {
        var tc = g.GetComponent<TouchCatcher>();
        tc.UseSystemAction(callback);
    }

    public override void replace()
    {
        clear();

        // An empty props.key3 still gives one element from Split, so one blank row is built.
        string[] networks = props.key3.Split('\n');

        var template_rt = template.GetComponent<RectTransform>();

        var lbsd = listbox_content_rt.sizeDelta;
        // The content height is rows × (template height + 8); for example, 3 rows with a height of
        // 60 give 204.
        lbsd.y = (networks.Length) * (template_rt.sizeDelta.y + 8);

        listbox_content_rt.sizeDelta = lbsd;

        for (int i = 0; i < networks.Length; ++i)
        {
            var tp = template_rt.localPosition;
            // Rows step down a fixed 68 units from the template's position, whatever height is
            // used for the content size.
            tp.y -= i * 68;
            tp.z = 100f;

            GameObject go = GameObject.Instantiate(template, Vector3.zero, Quaternion.identity, listbox_content_rt.transform);
            go.transform.localPosition = tp;

            children.Add(go.GetComponent<CFListboxItem>());

            go.GetComponentInChildren<Text>().text = networks[i];
            go.name = networks[i];

            var go_rt = go.GetComponent<RectTransform>();

            setcallback(go);
        }

        template.SetActive(false);
    }
}
