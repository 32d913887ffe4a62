/*
 * Moves this object's local y back and forth at random, forever, using real time so that a paused
 * game does not stop it. run picks a target between 0 and my and records the start height and
 * time. move then lerps toward that target over 2.5 seconds and afterwards records a random pause
 * of 1.5 to 3 seconds. Update clears running when the pause ends, so the next frame calls run
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalleRia;

public class ArrowLogic : CoreUIBase
{
    private float my = 454f, duration = 2.5f;
    private float dest, start, timer, wait, waiting;
    private bool running = false;

    void Start()
    {

    }

    void Update()
    {
        if (!running)
        {
            run();
            return;
        }

        // waiting holds the time the pause began, and the check measures from that moment,
        // so the pause ends wait seconds after it began.
        if (waiting > 0 && (Time.realtimeSinceStartup - waiting > wait))
        {
            waiting = 0;
            running = false;
            return;
        }

        if (waiting == 0)
            move();
    }

    public override void initialize()
    {
        base.initialize();

        var scale = transform.localScale;
        scale.x *= props.scaleMultiplier.x;
        transform.localScale = scale;

        // An object placed below its parent's origin gets a negative limit, so its targets fall on
        // the lower side instead of the upper.
        if (transform.localPosition.y < 0)
        {
            my = -454f;
        }
    }

    void move()
    {
        var ratio = (Time.realtimeSinceStartup - timer) / duration;

        // Once the sweep ends, the arrow stays where the last lerp left it. Setting waiting here
        // also stops Update from calling move again until the pause is over.
        if (ratio > 1f)
        {
            wait = UnityEngine.Random.Range(1.5f, 3.0f);
            waiting = Time.realtimeSinceStartup;
        }
        else
        {
            var pos = transform.localPosition;
            pos.y = Mathf.Lerp(start, dest, ratio);
            transform.localPosition = pos;
        }
    }

    void run()
    {
        running = true;
        start = transform.localPosition.y;
        timer = Time.realtimeSinceStartup;
        dest = UnityEngine.Random.Range(0f, my);
    }
}
