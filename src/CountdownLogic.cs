/*
 * Spins an icon every frame at props.f2 degrees per second, since Rotate takes degrees and the
 * step is deltaTime × speed. One second after transitionOn, the content starts 200 units to the
 * right and slides back to its original spot while fading in. transitionOff cancels a pending
 * slide-in and slides the content out to the right again while fading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalleRia;

public class CountdownLogic : ConnectivityUIBase
{
    public Text text;
    public Transform rotatingIcon;
    public CanvasGroup cg;
    public Transform content_t;

    float count = 25f;

    Vector3 rot = Vector3.zero;
    float speed = 1;

    float timer;
    float countdown_timer;

    bool transitioning;

    float start_alpha;
    float dest_alpha = 1f;

    Vector3 orig_pos;
    Vector3 dest_pos;
    Vector3 start_pos;

    void Start()
    {
    }

    void Update()
    {
        rot.z = Time.deltaTime * speed;
        rotatingIcon.Rotate(rot);

        float delta = count - (Time.time - countdown_timer);
        int dd = (int)delta;

        if (dd < 0)
            dd = 0;

        if (transitioning)
        {
            timer += Time.deltaTime;

            cg.alpha = alpha(start_alpha, dest_alpha, timer, .1f);
            content_t.localPosition = move(start_pos, dest_pos, timer, .15f);

            // The move is given 0.15 s and the fade 0.1 s, but the transition flag stays set until
            // 0.3 s.
            if (timer > .3f)
            {
                transitioning = false;
            }
        }
    }

    public override void initialize()
    {
        base.initialize();

        count = props.f1;
        speed = props.f2;

        int dd = (int)count;
        text.text = string.Empty;
        cg.alpha = 0f;

        orig_pos = content_t.localPosition;
        dest_pos = content_t.localPosition;
        start_pos = content_t.localPosition;

        countdown_timer = Time.time;
    }

    void _transon()
    {
        start_alpha = 0f;
        dest_alpha = 1f;

        timer = 0f;

        transitioning = true;

        start_pos = orig_pos;
        start_pos.x += 200;

        dest_pos = orig_pos;

        content_t.localPosition = start_pos;

        countdown_timer = Time.time;
    }

    void _transoff()
    {
        // The slide-out runs only when the base class's off_count is 1; at any other count the
        // content is left where it is.
        if (off_count == 1)
        {
            start_alpha = 1f;
            dest_alpha = 0;

            timer = 0f;

            transitioning = true;

            start_pos = content_t.localPosition;

            dest_pos = orig_pos;
            dest_pos.x += 200;
        }
    }

    public override void transitionOn()
    {
        base.transitionOn();

        Invoke("_transon", 1f);
    }

    public override void transitionOff()
    {
        base.transitionOff();
        // Cancelling keeps a slide-in still waiting its 1 s from starting after the element has
        // been taken off.
        CancelInvoke("_transon");
        _transoff();
    }
}
