/*
 * Shows props.icon and slides it sideways between x = props.f2 and the position it had in Awake,
 * changing its opacity over 0.25 s. transitionOn starts the slide at f2 and moves to the original
 * spot while fading in. transitionOff slides from the current position back to f2. The visible
 * flag turns repeated calls of either kind into no-ops.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalleRia;

public class HelpImageLogic : ConnectivityUIBase
{
    public Image icon;

    public Transform content_t;

    public CanvasGroup cg;

    Vector3 dest_pos;
    Vector3 start_pos;
    Vector3 original_pos;
    float duration = .25f;

    float slide_timer;
    bool sliding;

    bool visible;
    float start_alpha, dest_alpha;

    private void Awake()
    {
        original_pos = content_t.localPosition;
    }

    void Update()
    {
        if (sliding)
        {
            float ratio = (Time.time - slide_timer) / duration;

            content_t.localPosition = Vector3.Lerp(start_pos, dest_pos, ratio);
            // Position uses the clamped ratio, while alpha gets the elapsed seconds and the
            // duration; both are measured from slide_timer.
            cg.alpha = alpha(start_alpha, dest_alpha, (Time.time - slide_timer), duration);

            if (ratio > 1)
            {
                slide_timer = 0;
                sliding = false;

                content_t.localPosition = dest_pos;

                // When a slide-out finishes, alpha is set to exactly 0.
                if (!visible)
                {
                    cg.alpha = 0;
                }
            }
        }
    }

    public override void transitionOn()
    {
        if (!visible)
        {
            cg.alpha = 0f;

            start_alpha = 0f;
            dest_alpha = 1f;
            visible = true;

            base.transitionOn();

            dest_pos = original_pos;

            start_pos = original_pos;
            start_pos.x = props.f2;

            content_t.localPosition = start_pos;

            slide_timer = Time.time;

            sliding = true;
        }
    }

    public override void transitionOff()
    {
        // The base class is notified on every call, even when the image is already hidden; only
        // the animation is guarded by visible.
        base.transitionOff(); 

        if (visible)
        {
            dest_alpha = 0f;
            visible = false;

            dest_pos = original_pos;
            dest_pos.x = props.f2;

            start_pos = content_t.localPosition;

            slide_timer = Time.time;
            sliding = true;
        }
    }

    public override void initialize()
    {
        base.initialize();

        // The image starts out off to the side at f2 and transparent until the first transitionOn.
        start_pos = original_pos;
        start_pos.x = props.f2;

        content_t.localPosition = start_pos;

        cg.alpha = 0f;

        icon.sprite = props.icon;
    }

    public override void replace()
    {
        icon.sprite = props.icon;
    }
}
