using UnityEngine;
using System;

public class TouchInputManager : Singleton<TouchInputManager> 
{
    public Action OnSwipeUp;
    public Action OnSwipeDown;
    public Action OnSwipeLeft;
    public Action OnSwipeRight;

    public Action<Vector2> OnSwiping;

    private Vector2 deltaSwipe = Vector2.zero;

    /// <summary>
    /// Swipe threshold as a fraction of screen width, e.g. 0.05 on a 1080 px wide screen gives 54
    /// px.
    /// </summary>
    [SerializeField]
    [Range(1e-45f, 0.25f)]
    private float swipeEpsilonScreenPercentage = 0.05f;
    private float swipeEpsilon;

    private Vector2 startPosition;
    private Vector2 currentPosition;

    public Action OnTapped;
    public Action OnDoubleTapped;

    [SerializeField]
    [Range(0.01f, 0.5f)]
    private float doubleTapMaxTime = 0.4f;
    float doubleTapTimer = 0.0f;

    // Is potentially a double tap. This should be true for one Update Cycle and then set back false.
    bool       potentialDoubleTap = false;


    //==========================================================================
    //                          Built-In Methods

    void Start()
    {
        // Computed once, so a later change of screen width keeps the old threshold.
        swipeEpsilon = UnityEngine.Screen.width * swipeEpsilonScreenPercentage;
    }

    void Update()
    {
        // Reset the double tap timer; it runs in frames without a touch too.
        if (doubleTapTimer > 0)
        {
            doubleTapTimer -= Time.deltaTime;
        } else {    // For Tapped Single Taps....
            if (potentialDoubleTap == true)
            {
                if (OnTapped != null  && OnTapped != null)
                    OnTapped();
                potentialDoubleTap = false;
            }
        }

        //------------------------------
        //  Check for Single Touch so far
        //------------------------------
        if (Input.touchCount == 0)
        {
            return;
        }

        // Only the first touch is read; extra fingers are ignored.
        Touch currentTouch = UnityEngine.Input.GetTouch(0);


        //------------------------------
        //  Begin Swipe Events
        //------------------------------
        if (currentTouch.phase == TouchPhase.Began)
        {
            startPosition = currentTouch.position;
            deltaSwipe = Vector2.zero;
        }
        else if (currentTouch.phase == TouchPhase.Moved)
        {
            currentPosition = currentTouch.position;

            CalculateDeltaSwipe();

            Vector2 pp = deltaSwipe;
            // Per-axis dead zone: movement within the threshold on one axis reports 0 for that
            // axis only.
            if (Mathf.Abs(pp.x) <= swipeEpsilon) pp.x = 0.0f;
            if (Mathf.Abs(pp.y) <= swipeEpsilon) pp.y = 0.0f;

            // Components are swapped, so listeners receive the vertical delta in x and the
            // horizontal delta in y.
            if( OnSwiping != null)
                OnSwiping( new Vector2(pp.y, pp.x)  );
        }
        else if (currentTouch.phase == TouchPhase.Ended)
        {
            currentPosition = currentTouch.position;

            CalculateDeltaSwipe();
            CalculateSwipe();
        }

    }


    //==========================================================================
    //                          Custom Methods


    void CalculateDeltaSwipe()
    {
        deltaSwipe = new Vector2( currentPosition.x - startPosition.x,   currentPosition.y - startPosition.y );
    }

    /// <summary>
    /// Calculates the swipe.
    /// </summary>
    void CalculateSwipe()
    {
        // NOTE More possible speed issues knowing a swipe is a total travel from the point of view of the player.
        if (Mathf.Abs(deltaSwipe.x) > swipeEpsilon || Mathf.Abs(deltaSwipe.y) > swipeEpsilon)
        {
            // Ambiguous X/Y determine which direction is greater.
            if (Mathf.Abs(deltaSwipe.x) > Mathf.Abs(deltaSwipe.y))
            {
                if (currentPosition.x > startPosition.x)
                {
                    if (OnSwipeRight != null)
                        OnSwipeRight();
                }
                else {
                    if (OnSwipeLeft != null)
                        OnSwipeLeft();
                }
            }
            else {
                if (currentPosition.y > startPosition.y)
                {
                    if (OnSwipeUp != null)
                        OnSwipeUp();
                }
                else {
                    if (OnSwipeDown != null)
                        OnSwipeDown();
                }
            }
        } else {  
            // A release within the threshold on both axes counts as a tap, not a swipe.
            Tapped();
        }
    }


    /// <summary>
    /// Tapped Timer. 
    /// </summary>
    void Tapped()
    {
        // The first tap arms the window. A second tap while it is still open fires OnDoubleTapped,
        // and the toggle below then clears the pair, so a third tap starts over.
        if (potentialDoubleTap == false)
        {
            doubleTapTimer = doubleTapMaxTime;
        } else {
            if (doubleTapTimer >= 0.0f)
            {
                if (OnDoubleTapped != null)
                    OnDoubleTapped();
            }
        }

        // SWAP between actions. This track single and doubletap together.
        potentialDoubleTap = !potentialDoubleTap;
    }

}
