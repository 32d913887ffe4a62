/*
 * Plays an array of sprites as a flipbook on this object's SpriteRenderer, choosing each frame
 * from the real time elapsed since play began rather than by counting updates. duration is the
 * length of one pass, frames divided by fps, and durationI is its reciprocal; make and setFPS
 * recompute both whenever frames or fps change. A looping animation wraps by moving its start time
 * forward, while a one-shot stops on the last frame and plays BlingOnEnd. The frame, next and
 * previous calls stop playback and show a chosen frame.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
    public string AnimName = string.Empty;
    public Sprite[] frames;
    public float fps = 15;
    public bool loop = true;
    public bool playOnAwake;
    public string BlingOnEnd = string.Empty;

    private float duration = 1.0f;
    private float durationI = 1.0f;
    private bool bPlaying;
    private float timePlayStarted;
    private int current_frame;

    private SpriteRenderer sr;

// Use this for initialization

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();

        // Timing is derived only when frames are set beforehand; otherwise the one-second defaults
        // remain until make or setFPS runs.
        if (frames != null && frames.Length > 0)
        {
            duration = frames.Length / fps;
            durationI = 1.0f / duration;
        }
    }

	void Start () 
    {
	    if (playOnAwake == true)
        {
            play(); 
        }
    }
 
	void Update ()
    {
        if (bPlaying)
        {
            updatePlaying();
        }
	}

    public void copy(SpriteAnimation other)
    {
        AnimName = other.AnimName; 
        frames = new Sprite[other.frames.Length];

        int i; 
        for (i = 0; i < frames.Length; i++)
        {
            frames[i] = other.frames[i];
        }

        fps = other.fps;
        loop = other.loop;
        playOnAwake = other.playOnAwake; 
        BlingOnEnd = other.BlingOnEnd;


        // Playback state is copied too, so the copy continues from the same point; the array is
        // new but holds the same sprite references.
        duration = other.duration; 
        durationI = other.durationI;
        bPlaying = other.bPlaying;
        timePlayStarted = other.timePlayStarted;
        current_frame = other.current_frame;

    }

    public void make(Sprite[] aSprites, float fps_, bool bLoop)
    {
        if (aSprites == null)
        {
            return; 
        }
        if (aSprites.Length == 0)
        {
            return; 
        }
        frames = new Sprite[aSprites.Length];

        int i;
        for (i = 0; i < frames.Length; i++)
        {
            frames[i] = aSprites[i];
        }

        if (fps_ <= 0.0f)
        {
            // A zero or negative rate would divide by zero below, so it becomes a tiny positive
            // rate that holds each frame almost indefinitely.
            fps_ = .00001f;
        }

        fps = fps_; 
        duration = frames.Length / fps;
        durationI = 1.0f / duration;
        bPlaying = false;
        timePlayStarted = 0f;
        current_frame = 0;
    }

    public void clear()
    {
        int i; 
        for (i = 0; i < frames.Length; i++)
        {
            frames[i] = null; 
        }
        frames = null; 
        bPlaying = false; 
        current_frame = 0; 

    }


    void updatePlaying()
    {
        if (frames.Length <= 0)
        {
            return;
        }

        float dT = Time.realtimeSinceStartup - timePlayStarted;

        if (dT >= duration)
        {
            if (loop == true)
            {
                sr.sprite = frames[0];
                // Keeps the overshoot: at 0.7 s into a 0.6 s pass, the new start puts the elapsed
                // time at about 0.1 s, so looping does not drift.
                timePlayStarted = Time.realtimeSinceStartup - (dT - duration);
            }
            else
            {
                int idx = frames.Length - 1;
                sr.sprite = frames[idx];
                current_frame = idx; 
                stop();

                if (string.IsNullOrEmpty(BlingOnEnd) == false)
                {
                    bool bHandled = BlingMaster.PlayBling(BlingOnEnd, gameObject);
                    if (bHandled == false)
                    {
                        BlingMaster.PlayBling(BlingOnEnd);
                    }
                }
            }
            return;
        }
        float fI = dT * durationI;
        // 10 frames at 15 fps last 0.667 s; 0.3 s in gives 0.45 of a pass and frame 4. The clamp
        // below keeps rounding from passing the last frame.
        int iCurFrame = (int)(fI * frames.Length);
        if (iCurFrame > frames.Length - 1)
        {
            iCurFrame = frames.Length - 1;
        }
        sr.sprite = frames[iCurFrame];
        current_frame = iCurFrame;
    }
	
    public void play()
    {
        if (frames == null)
        {
            return;
        }
        if (frames.Length <= 0)
        {
            return;
        }
        // A running animation is not restarted here; play(int) stops it and starts again.
        if (bPlaying == true)
        {
            return;
        }       

        bPlaying = true;
        current_frame = 0;
        sr.sprite = frames[current_frame];
        timePlayStarted = Time.realtimeSinceStartup;        
        
    }

    public void play(int iStartFrame)
    {
        if (frames.Length <= 0)
        {
            return; 
        }
        if (bPlaying == true)
        {
            stop();
        }
        if (iStartFrame < 0)
        {
            iStartFrame = 0;
        }
        else if (iStartFrame >= frames.Length)
        {
            iStartFrame = frames.Length - 1; 
        }

        bPlaying = true;
        current_frame = iStartFrame;
        sr.sprite = frames[current_frame];
        // Backdating by the frame's own start time lets updatePlaying continue from it: frame 3 at
        // 15 fps starts 0.2 s in.
        timePlayStarted = Time.realtimeSinceStartup - iStartFrame/fps;        

    }

    public void stop()
    {
        if (bPlaying == false)
        {
            return;
        }

        bPlaying = false;
    }

    public void frame(int iFrame)
    {
        if (frames.Length <= iFrame)
        {
            return; 
        }
        if (bPlaying == true)
        {
            stop(); 
        }
        current_frame = iFrame;
        sr.sprite = frames[current_frame];
    }

    public void frame(string strFrameName)
    {
        int i;
        for (i = 0; i < frames.Length; i++ )
        {
            // Picks the first frame whose sprite name matches; with no match the animation is left
            // unchanged.
            if (frames[i].name == strFrameName)
            {
                frame(i); 
                return ;             
            }
        }
    }

    public int frame()
    {
        return current_frame;
    }

    public bool previous()
    {
        if (current_frame <= 0)
        {
            return false;
        }
        frame(current_frame - 1);
        return true;
    }

    public bool next()
    {
        if (current_frame >= frames.Length - 1)
        {
            return false; 
        }
        frame(current_frame + 1);
        return true; 
    }

    public bool atBeginning()
    {
        return current_frame == 0;
    }

    public bool atEnd()
    {
        return current_frame >= frames.Length - 1; 
    }

    public bool playing()
    {
        return bPlaying;
    }

    public void setFPS(float fps_)
    {
        fps = fps_;
        duration = frames.Length / fps;
        durationI = 1.0f / duration;
    }
}
