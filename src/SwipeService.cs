/*
 * Turns pointer or controller movement into four-direction swipe events and passes each one to
 * subscribed GameObjects by SendMessage. Callers register a GameObject, a method name and a
 * direction through Subscribe. Each direction keeps its own list, and one object may hold at most
 * one entry per direction. Every frame, Update runs checkTouch, which tracks a press with the
 * shared IDLE/DOWN state and the beginPos/endPos pair; on release, checkForSwipe compares the two
 * positions against a threshold and notifies one list. The first instance to Awake becomes the
 * static singleton and survives scene loads, while later copies destroy themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwipeService : MonoBehaviour
{

    public enum SwipeType { LEFT, RIGHT, UP, DOWN };

    private enum State { IDLE, DOWN };
    /// <summary>
    /// Starts as IDLE, the enum's first value; DOWN means a press or axis movement has begun and
    /// beginPos holds where it began.
    /// </summary>
    private State state;

    /// <summary>
    /// One subscription: the direction, the target object and the method name that SendMessage
    /// calls when that swipe occurs.
    /// </summary>
    public class SwipeRequest
    {
        public SwipeType st;
        public GameObject g;
        public string method;
    };


    /// <summary>
    /// Read only in checkRemote: in the editor, false makes it use the mouse instead of the
    /// Horizontal/Vertical axes.
    /// </summary>
    public bool usePS4ForSiriRemote = true;

    List<SwipeRequest> swipelefts = new List<SwipeRequest>();
    List<SwipeRequest> swiperights = new List<SwipeRequest>();
    List<SwipeRequest> swipeups = new List<SwipeRequest>();
    List<SwipeRequest> swipedowns = new List<SwipeRequest>();


    static SwipeService instance = null;

    private Vector3 beginPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;
    /// <summary>
    /// Minimum movement in screen pixels for mouse and touch swipes; the test is strict, so moving
    /// exactly this far does not count.
    /// </summary>
    public float swipe_distance = 100.0f;
    /// <summary>
    /// Threshold used by checkRemote, compared against changes in axis values rather than pixels.
    /// </summary>
    public float remote_swipe_distance = 0.5f;

    void Awake()
    {
        // Keeps one service across scenes: the first to wake registers itself and is kept by
        // DontDestroyOnLoad, and any later copy removes its own GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyObject(this.gameObject);
        }
    }

    public static SwipeService Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.Log("SwipeService is not ready - it must Awake before it may be used.");
                return null;
            }
            return instance;
        }
    }

    /// <summary>
    /// Logs and drops the request when no instance has woken yet, so subscribers must run after the
    /// service's Awake.
    /// </summary>
    public static void Subscribe(GameObject g, string method, SwipeType st)
    {
        if (instance == null)
        {
            Debug.Log("SwipeService is not ready - it must Awake before it may be used.");
            return;
        }
        instance.subscribe(g, method, st);
    }
    public void subscribe(GameObject g, string method, SwipeType st)
    {
        // Duplicates are judged by object and direction only: subscribing the same object again
        // for that direction with another method name is refused and logged, and the first method
        // stays.
        SwipeRequest sr = hasSwipeRequest(st, g);
        if (sr == null)
        {
            sr = new SwipeRequest();
            sr.g = g;
            sr.method = method;
            sr.st = st;

            if (st == SwipeType.LEFT)
            {
                swipelefts.Add(sr);
            }
            else if (st == SwipeType.RIGHT)
            {
                swiperights.Add(sr);
            }
            else if (st == SwipeType.UP)
            {
                swipeups.Add(sr);
            }
            else if (st == SwipeType.DOWN)
            {
                swipedowns.Add(sr);
            }
        }
        else
        {
            Debug.Log("SwipeService: Already subscribed to " + g.name + " " + method + " " + st);
        }
    }
    /// <summary>
    /// Does nothing when no instance exists, so it can be called during teardown.
    /// </summary>
    public static void Unsubscribe(GameObject g)
    {
        if (instance == null)
        {
            return;
        }
        instance.unsubscribe(g);
    }

    SwipeRequest hasSwipeRequest(SwipeType st, GameObject g)
    {
        if (st == SwipeType.LEFT)
        {
            return hasSwipeRequest(swipelefts, g);
        }
        else if (st == SwipeType.RIGHT)
        {
            return hasSwipeRequest(swiperights, g);
        }
        else if (st == SwipeType.UP)
        {
            return hasSwipeRequest(swipeups, g);
        }
        else if (st == SwipeType.DOWN)
        {
            return hasSwipeRequest(swipedowns, g);
        }

        return null;
    }

    SwipeRequest hasSwipeRequest(List<SwipeRequest> sr, GameObject g)
    {
        for (int i = 0; i < sr.Count; i++)
        {
            if (sr[i].g == g)
            {
                return sr[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Removes only the first entry for the object; subscribe keeps at most one per list.
    /// </summary>
    void removeSwipeRequest(List<SwipeRequest> sr, GameObject g)
    {
        for (int i = 0; i < sr.Count; i++)
        {
            if (sr[i].g == g)
            {
                sr.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Drops every direction the object subscribed to; there is no way to drop a single direction.
    /// </summary>
    public void unsubscribe(GameObject g)
    {
        removeSwipeRequest(swipelefts,  g);
        removeSwipeRequest(swiperights, g);
        removeSwipeRequest(swipeups,    g);
        removeSwipeRequest(swipedowns,  g);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        checkTouch();
    }

    void checkMouse()
    {
        // Press-release state machine: holding button 0 in IDLE records the start and moves to
        // DOWN; releasing records the end, returns to IDLE and tests for a swipe once.
        if (state == State.IDLE)
        {
            if (Input.GetMouseButton(0))
            {
                beginPos = Input.mousePosition;
                state = State.DOWN;
            }
        }
        else if (state == State.DOWN)
        {
            if (!Input.GetMouseButton(0))
            {
                endPos = Input.mousePosition;
                state = State.IDLE;
                checkForSwipe(swipe_distance);
            }
        }
    }

    void notify(List<SwipeRequest> list)
    {
        // Sends from a copy, so a receiver that subscribes or unsubscribes inside its handler
        // changes the real list without upsetting this loop.
        List<SwipeRequest> list2 = new List<SwipeRequest>();
        for (int i = 0; i < list.Count; i++)
        {
            list2.Add(list[i]);
        }
        for (int i = 0; i < list2.Count; i++)
        {
            // DontRequireReceiver means an object without the named method is skipped silently.
            list2[i].g.SendMessage(list2[i].method, SendMessageOptions.DontRequireReceiver);
        }
        list2.Clear();
    }

    bool checkForSwipe(float s_dist)
    {
        float d = 0.0f;
        // Horizontal movement is tested first and wins: begin (100,100) and end (250,300) give dx
        // 150 > 100, so right subscribers are notified even though dy is 200. Only one direction
        // fires per swipe.
        d = endPos.x - beginPos.x;
        if (d > s_dist)
        {
            notify(swiperights);
            return true;
        }
        else if (d < -s_dist)
        {
            notify(swipelefts);
            return true;
        }

        d = endPos.y - beginPos.y;
        if (d > s_dist)
        {
            notify(swipeups);
            return true;
        }
        else if (d < -s_dist)
        {
            notify(swipedowns);
            return true;
        }

        // False when neither axis moved past the threshold, e.g. dx 60 and dy -80 with a threshold
        // of 100.
        return false;
    }

    void checkRemote()
    {
        if (Application.isEditor)
        {
            if (!usePS4ForSiriRemote) 
            {
                checkMouse();
                return;
            }
        }

        // Axis readings take the place of positions here: movement starts when either axis leaves
        // zero, and the start values are compared each frame against the current ones.
        float haxis = Input.GetAxis("Horizontal");
        float vaxis = Input.GetAxis("Vertical");

        if (state == State.IDLE)
        {
            if ((haxis != 0.0f) || (vaxis != 0.0f))
            {
                beginPos.x = haxis;
                beginPos.y = vaxis;
                state = State.DOWN;
            }
        }
        else if (state == State.DOWN)
        {
            endPos.x = haxis;
            endPos.y = vaxis;
            // Stays DOWN and checks every frame until a change beyond remote_swipe_distance is
            // seen; e.g. begin haxis 0.2 and current 0.8 give 0.6 > 0.5, which is a right swipe.
            if (checkForSwipe(remote_swipe_distance))
            {
                state = State.IDLE;
            }
        }
    }

    void checkTouch()
    {
        // In the editor, touch input is replaced by the mouse state machine.
        if (Application.isEditor)
        {
            checkMouse();
            return;
        }

        if (state == State.IDLE)
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch is tracked, and a swipe starts on its Began phase.
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    beginPos.x = Input.touches[0].position.x;
                    beginPos.y = Input.touches[0].position.y;
                    state = State.DOWN;
                }
            }
        }
        else if (state == State.DOWN)
        {
            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    endPos = Input.mousePosition;
                    state = State.IDLE;
                    checkForSwipe(swipe_distance);
                }
                else if (Input.touches[0].phase == TouchPhase.Canceled)
                {
                    // A cancelled touch, or all fingers lifted without an Ended phase being seen,
                    // returns to IDLE without notifying anyone.
                    state = State.IDLE;
                }
            }
            else if (Input.touchCount == 0)
            {
                state = State.IDLE;
            }
        }
    }

}
