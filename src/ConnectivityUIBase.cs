/*
 * Base for connectivity UI elements: it tracks how many times an element has been moved off and
 * offers lerp helpers for fades and slides.
 */
using UnityEngine;
using ZalleRia;

public class ConnectivityUIBase : CoreUIBase
{

    /// <summary>
    /// Goes up on every transitionOff and down on transitionOn, never below zero.
    /// </summary>
    protected int off_count = 0;

    public override void initialize()
    {
        base.initialize();
       
       
    }

    public override void transitionOn()
    {
        base.transitionOn();

        if (off_count > 0)
        {
            off_count--;
        }
    }

    public override void transitionOff()
    {
        base.transitionOff();

        off_count++;
    }

    protected float OffAlpha
    {
        get
        {
            float a = 0f;

            // Fewer than three pending offs dims the element to 0.30; from the third one on it is
            // fully transparent.
            if (off_count < 3)
            {
                a = 0.30f;
            }

            return a;
        }
    }

    public float alpha(float start_a, float dest_a, float time_past, float duration)
    {
        return Mathf.Lerp(start_a, dest_a, time_past / duration);
    }

    public Vector3 move(Vector3 start_pos, Vector3 dest_pos, float time_past, float duration)
    {
        return Vector3.Lerp(start_pos, dest_pos, time_past / duration);
    }



    public override void replace()
    {
    }
}
