/*
 * Drags a container of child cards along one direction, flings it with decaying velocity after
 * release, then snaps it to the nearest multiple of lockDistance from where Start found it. Update
 * runs the states: a tap down inside the BoxCollider2D starts a drag, each dragging frame moves
 * the container with the pointer, and the release turns the last pointer movement into a velocity.
 * Once that velocity falls below lockTakeoverSpeed, updateLock eases the container onto a lock
 * point and reports the new index through SendMessage. jumpToIndex and autoscrollToIndex move it
 * by index directly, limitPosition clamps every move, and the collider offset is shifted back so
 * the tap area stays put.
 */
using UnityEngine;

public class ScrollerController : MonoBehaviour
{
    /*
     * Set the scroll direction for this gallery
    */
    public Vector2 ScrollDirection = new Vector2(0,1);

    /*
     * Set the amount of friction for this gallery
    */
    public float friction = .50f;

    /*
     * Set the distance a cardboard should lock to
     * This facilitates scrolling through the deck. 
    */
    public float lockDistance = 50.0f;

    /*
     * Set the duration a lock takes to accomplish
     */
    public float lockDuration = 0.25f;

    /// <summary>
    /// When the squared fling speed drops below the square of this value (5 gives 25),
    /// updatePositionVelocity ends the fling and hands the motion to the lock animation.
    /// </summary>
    public float lockTakeoverSpeed = 5.0f;

    /// <summary>
    /// Units per second that autoscrollToIndex uses to turn an index distance into a duration.
    /// </summary>
    public float autoscrollSpeed = 1000.0f;

    /// <summary>
    /// Lower bound in seconds on an autoscroll; with 50 units per lock and speed 1000, a one-index
    /// hop of 0.05 s is raised to 0.10 s.
    /// </summary>
    public float autoscrollMinDuration = .10f;

    /// <summary>
    /// Signed limits, measured along ScrollDirection from the start position, that limitPosition
    /// clamps to; AutoLimit can compute both from the active children.
    /// </summary>
    public float ScrollLimitMin; 
    public float ScrollLimitMax = 10000.0f; 

    /// <summary>
    /// Sent to CallbackObject with the new index as its single int argument whenever the index
    /// changes; a null object or empty name skips the call.
    /// </summary>
    public string CallbackMethod = "scrollerIndexChanged";
    public GameObject CallbackObject; 

    //  tapping stuff 
    private Vector2 tapPosStart;     //  start of the currently in-process tap
    /// <summary>
    /// Latest pointer position while dragging, sampled together with timePosCur; calculateVelocity
    /// measures the release speed from here to tapPosEnd.
    /// </summary>
    private Vector2 tapPosCur;   //  current 

    private Vector2 tapPosEnd;      //  end of tap in complete tap
    private float tapTimeStart;

    /// <summary>
    /// Fling velocity in local units per second, set on release and decayed by friction each frame
    /// until the lock takes over.
    /// </summary>
    private Vector2 tapVelocity;

    //  position stuff

    private Vector2 posStart;  //  The Scroller's position at the start of the tap
    /// <summary>
    /// Captured once in Start and never changed; every index, lock point and scroll limit is
    /// measured from it.
    /// </summary>
    private Vector2 posStart0;  //  the Scrollers's original start position.

    private bool bDragging;

    //  lock in position stuff

    private Vector2 lockPosStart;
    private Vector2 lockPosEnd;
    /// <summary>
    /// Zero means no lock target has been chosen yet; updateLock treats it as the signal to pick
    /// one, and each release resets it.
    /// </summary>
    private float timeLockStart;
    /// <summary>
    /// Progress of the lock animation from 0 to 1; at 1 the lock is finished and updateLock stops
    /// writing the position.
    /// </summary>
    private float fracLock;
    private float timePosCur;
    private float timePosEnd;

    //  collider stuff

    private Vector2 bcOffsetStart;
    /// <summary>
    /// Collider state captured in Start so updateColliderOffset can counter the container's
    /// movement relative to it.
    /// </summary>
    private Vector2 bcPosStart;

    /// <summary>
    /// True while updateAutoscroll owns the position; cleared when it finishes, by jumpToIndex, or
    /// by a tap more than 0.1 s after it began.
    /// </summary>
    private bool bAutoscroll;
    private float autoscrollStartTime;
    private Vector2 autoscrollTargetPos;
    private Vector2 autoscrollStartPos;
    private float autoscrollDuration;

    /// <summary>
    /// Starts at -1 so the first computed index, even 0, counts as a change and fires the callback.
    /// </summary>
    private int iScrollerIndex = -1;
    /// <summary>
    /// A jump requested before Start has run; -1 means none is pending, and Update replays it each
    /// frame.
    /// </summary>
    private int iJumpTo = -1;

    private BoxCollider2D boxCollider; 

    /// <summary>
    /// Set at the end of Start; jumpToIndex defers until then because posStart0 is not captured
    /// before.
    /// </summary>
    private bool bReady;

    public bool ShowTapArea = true; 
    public int TapAreaZ = 2000; 
    private GameObject goTapArea; 

    /*
     * This function will jump to the index specified
     * 
    */
    public void jumpToIndex(int iIndex)
    {
        // With no active children there is nothing to move, so only the index is updated; because
        // it is first set to 0, the callback fires only for a nonzero request.
        if (activeChildCount() < 1)
        {
            iScrollerIndex = 0;
            if (iIndex != iScrollerIndex)
            {
                iScrollerIndex = iIndex;
                doCallback();
            }
            return; 
        }

        // Cancels any running autoscroll so updateAutoscroll will not pull the container back
        // toward its old target.
        bAutoscroll = false; 
        if (bReady == false)
        {
            iJumpTo = iIndex; 
            return; 
        }
        iJumpTo = -1; 

        //  calculate new position from original position. 
        float fDistance = (float)iIndex * lockDistance;

        // Index 3 with lockDistance 50 and direction (0,1) gives an offset of (0,150) from
        // posStart0.
        float fX = fDistance * ScrollDirection.x;
        float fY = fDistance * ScrollDirection.y;

        this.transform.localPosition = new Vector3( posStart0.x + fX, posStart0.y + fY);
        // The clamped position can differ from the requested index, yet iScrollerIndex still
        // records the request.
        limitPosition(); 


        int iPrevIndex = iScrollerIndex;
        if (iIndex != iPrevIndex)
        {
            iScrollerIndex = iIndex; 
            doCallback();
        }
    }


    void Start()
    {
        //  fixup the various settings. Make sure the direction is normalized
        //  friction is between 0 and 1,
        //  lockDistance is positive. Zero turns this feature off.
        ScrollDirection.Normalize();

        // A friction of 1 disables flinging in calculateVelocity, while 0 leaves the velocity
        // undecayed.
        if (friction < 0.0f)
        {
            friction = 0.0f;
        }
        else if (friction > 1.0f)
        {
            friction = 1.0f;
        }

        // posStart is rewritten on every tap, whereas posStart0 anchors all index math.
        posStart = this.transform.localPosition; 
        posStart0 = this.transform.localPosition; 

        // The offset is read straight away, so a BoxCollider2D on this object is required here.
        boxCollider = gameObject.GetComponent<BoxCollider2D>();
        bcOffsetStart = boxCollider.offset;
        bcPosStart = boxCollider.transform.localPosition;

        timeLockStart= 0.0f;
        fracLock = 0.0f;

        bReady = true;

        if (ShowTapArea)
        {
            showTapArea();
        }
    }

    private void showTapArea()
    {

        int i;
        // One texel per unit of collider size, paired with a pixelsPerUnit of 1 below, matches the
        // sprite to the collider at scale 1; the sizes are truncated to whole units.
        Texture2D tex = new Texture2D((int)boxCollider.size.x, (int)boxCollider.size.y, TextureFormat.ARGB32, false);
        Color[] pix = tex.GetPixels();
        Color color = new Color(0.0f, 0.0f, 1.0f, 0.5f);
        for (i = 0; i < pix.Length; i++)
        {
            pix[i] = color;
        }
        tex.SetPixels(pix);
        tex.Apply();

        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f), 1.0f);

        goTapArea = new GameObject("ScrollerTapArea");

        goTapArea.transform.parent = gameObject.transform;
        // Placed at the collider offset; updateColliderOffset keeps it there as that offset
        // changes.
        goTapArea.transform.localPosition = boxCollider.offset;
        goTapArea.transform.localScale = Vector3.one;

       SpriteRenderer s = goTapArea.AddComponent<SpriteRenderer>();
 
        s.sprite = sprite;
        s.sortingOrder = TapAreaZ; 

    }
    private bool hit(Vector2 tapPos)
    {
        if (boxCollider == null)
        {
            Debug.Log("Please add a BoxCollider2D to the object holding your scroller");
            return false; 
        }
        // Tests against the collider as it currently sits in the world, including its shifted
        // offset.
        return boxCollider.OverlapPoint(tapPos);
    }

    /*
       * Update is responsible for tapping state changes. 
       * On a tap down, it identifies the time and position of the tap
       * On tapping, it updates the overall position of the deck based on tapping and lock takeover and lock-in positioning.
       * On a tap up, it calculates the final position and compares the deck's position to see where a 'lock' should occur
       * Finally, it determines if it's in a lock state, and updates the lock state. 
       * Once a lock of is satisfied, it determines where in the deck we are (for purposes of displaying the correct cards)
    */

    void Update()
    {
        // Replays a jump requested before Start; once bReady is set, jumpToIndex clears iJumpTo.
        if (iJumpTo != -1)
        {
            jumpToIndex(iJumpTo); 
        }

        Vector2 tapPos;


        //  Restart scrolling on a new tap
        if (TapService2D.TappedDown(out tapPos))
        {
            //  see if it's in our collider.
            if (hit (tapPos))
            {
                tapPosStart = tapPos;
                posStart = this.transform.localPosition;
                // Real time is used throughout, so scrolling is unaffected by Time.timeScale.
                tapTimeStart = Time.realtimeSinceStartup;

                bDragging = true;

                if (bAutoscroll)
                {
                    // A tap in the first 0.1 s of an autoscroll leaves it running; a later tap
                    // stops it and the drag takes over.
                    if (Time.realtimeSinceStartup - autoscrollStartTime > .1f)
                    {
                        bAutoscroll = false;
                    }
                }
            }
        }

        //  update the gallery while tapping. 
        if (bDragging)
        {
            //  update the values we need
            if (TapService2D.TappedUp(out tapPos))
            {
                // Resetting to zero makes the next updateLock choose a fresh target from wherever
                // the fling ends.
                timeLockStart = 0.0f;
                tapPosEnd = tapPos;
                timePosEnd = Time.realtimeSinceStartup;
                
                //  set the correct position here.
                updateColliderOffset();
                calculateVelocity();

                bDragging = false;
            }
            else
            {
                updatePositionDragging();
                updateColliderOffset();
            }
        }
        else
        {
             // Velocity or lock moves the container first, then the collider is countered, and an
             // active autoscroll writes last so its position wins.
             updatePositionVelocity();
             updateColliderOffset(); 
             
             if (bAutoscroll)
             {
                updateAutoscroll();
             }
        }
    }

    private void updateAutoscroll()
    {
        if (activeChildCount() <=1)
        {
            return;
        }
        float fDT = Time.realtimeSinceStartup - autoscrollStartTime;
        // fT runs from 0 at the start to 1 after autoscrollDuration; 0.05 s into a 0.10 s scroll
        // gives 0.5.
        float fT = fDT / autoscrollDuration;

        if (fT >= 1.0f)
        {
            bAutoscroll = false;
            // Snaps exactly onto the target on the final frame rather than leaving the last eased
            // step.
            this.transform.localPosition = autoscrollTargetPos;

            int idx = scrollerIndexFromPosition();
            if (idx != iScrollerIndex)
            {
                iScrollerIndex = idx;
                doCallback();
            }
            return;
        }

        // The linear fraction is reshaped by the SLOW_FAST_SLOW mode before it scales the
        // start-to-target span.
        float fI = Interpo.FracToMode(fT, InterpMode.SLOW_FAST_SLOW);
        float x = fI * (autoscrollTargetPos.x - autoscrollStartPos.x);
        float y = fI * (autoscrollTargetPos.y - autoscrollStartPos.y);

        this.transform.localPosition = new Vector3(autoscrollStartPos.x + x, autoscrollStartPos.y + y); 


    }

    private void updateColliderOffset()
    {
        if (activeChildCount() <=1)
        {
            return;
        }

        // Clamping first makes the offset follow the final position.
        limitPosition(); 

        // The collider moves with this object, so its offset is pushed back by the distance moved;
        // after a scroll of +100 in y the offset is bcOffsetStart minus 100 in y, keeping the hit
        // area fixed in the parent.
        float xOffset = -(boxCollider.transform.localPosition.x - bcPosStart.x);
        float yOffset = -(boxCollider.transform.localPosition.y - bcPosStart.y);
        boxCollider.offset = bcOffsetStart + new Vector2(xOffset, yOffset);

        if (ShowTapArea && goTapArea != null)
        {
            goTapArea.transform.localPosition = boxCollider.offset; 
        }

    }

    private void limitPosition()
    {
        if (activeChildCount() <= 1)
        {
            return;
        }

        float x = this.transform.localPosition.x;
        float y = this.transform.localPosition.y;

        x = x - posStart0.x;
        y = y - posStart0.y;

        // The sign of the projection onto ScrollDirection tells ahead from behind the start, while
        // the magnitude below is the full distance, not only the projected part.
        float pos = x * ScrollDirection.x + y * ScrollDirection.y;

        float distFromStart = Mathf.Sqrt(x * x + y * y);
        if (pos < 0.0f)
        {
            distFromStart = -distFromStart;
        }

        // With limits -25 and 150, a distance of -40 snaps to -25 along the direction and 170
        // snaps to 150; anything between is left alone.
        if (distFromStart < ScrollLimitMin)
        {
            x = ScrollLimitMin * ScrollDirection.x;
            y = ScrollLimitMin * ScrollDirection.y;
            this.transform.localPosition = new Vector3(posStart0.x + x, posStart0.y + y);
            return;
        }

        if (distFromStart > ScrollLimitMax)
        {
            x = ScrollLimitMax * ScrollDirection.x;
            y = ScrollLimitMax * ScrollDirection.y;
            this.transform.localPosition = new Vector3(posStart0.x + x, posStart0.y + y);
            return;
        }

    }

    /// <summary>
    /// Applies the same clamp to a given point and returns it instead of moving the transform; lock
    /// and autoscroll targets go through it.
    /// </summary>
    private Vector2 limitPosition(Vector2 pos)
    {
        if (activeChildCount() <= 1)
        {
            return pos; 
        }

        float x = pos.x;
        float y = pos.y;

        x = x - posStart0.x;
        y = y - posStart0.y;

        float p = x * ScrollDirection.x + y * ScrollDirection.y;

        float distFromStart = Mathf.Sqrt(x * x + y * y);
        if (p < 0.0f)
        {
            distFromStart = -distFromStart;
        }

        if (distFromStart < ScrollLimitMin)
        {
            x = ScrollLimitMin * ScrollDirection.x;
            y = ScrollLimitMin * ScrollDirection.y;
            pos = new Vector3(posStart0.x + x, posStart0.y + y);
            return pos;
        }

        if (distFromStart > ScrollLimitMax)
        {
            x = ScrollLimitMax * ScrollDirection.x;
            y = ScrollLimitMax * ScrollDirection.y;
            pos = new Vector3(posStart0.x + x, posStart0.y + y);
            return pos;
        }

        return pos;

    }

    private void updatePositionDragging()
    {
        if (activeChildCount() <=1)
        {
            return;
        }

        tapPosCur = TapService2D.PointerPosition();
        // These are the last drag samples that calculateVelocity measures from on release.
        timePosCur = Time.realtimeSinceStartup;

        // The offset is measured from the tap start and added to posStart rather than accumulated
        // per frame, so the container tracks the pointer without drift.
        Vector2 localDiff = localPositionDiff(tapPosStart, tapPosCur);

        float x = posStart.x;
        float y = posStart.y;

        this.transform.localPosition = new Vector3(x + localDiff.x, y + localDiff.y);

        limitPosition();
    }

    private void updatePositionVelocity()
    {
        if (activeChildCount() <=1)
        {
            return;
        }

        float fMag = tapVelocity.SqrMagnitude();

        // With lockTakeoverSpeed 5, any speed under 5 units per second starts or continues the
        // lock; with lockDistance 0 the fling only decays by friction.
        if (fMag < lockTakeoverSpeed * lockTakeoverSpeed)
        {
            if (lockDistance > 0.0f)
            {
                updateLock();
				// Zeroing keeps later frames in this branch, since the squared speed stays below
				// the threshold.
				tapVelocity = Vector2.zero;
            }
        }
        if (tapVelocity.SqrMagnitude() <= 0.0f)
        {
            return; 
        }
        float x = this.transform.localPosition.x;
        float y = this.transform.localPosition.y;

        float newx = tapVelocity.x * Time.deltaTime;
        float newy = tapVelocity.y * Time.deltaTime;

        this.transform.localPosition = new Vector3(x + newx, y + newy);

        limitPosition();
                

        if (friction > 0.0f)
        {
            // Decay scaled by frame time: friction 0.5 at 60 fps gives 1 - 10 * 0.5 / 60, about
            // 0.917 of the previous speed.
            float fFriction = 10.0f * friction * Time.deltaTime; 
            float fset = 1.0f - fFriction;
            tapVelocity = new Vector2( fset * tapVelocity.x, fset * tapVelocity.y);
        }
    }

    private void updateLock()
    {
        if (activeChildCount() <=1)
        {
            return;
        }

        // Autoscroll owns the position while it runs, so the lock stays out of its way.
        if (bAutoscroll)
        {
            return; 
        }

        if (timeLockStart == 0.0f)
        {
            fracLock = 0.0f; 
            // Backdated by one frame so the first call already advances the lock instead of
            // sitting at fraction 0.
            timeLockStart = Time.realtimeSinceStartup - Time.deltaTime;
            lockPosStart = this.transform.localPosition;

            //  find out where we are, convert that to the number of lockDistances
            float x = this.transform.localPosition.x - posStart0.x;
            float y = this.transform.localPosition.y - posStart0.y;

            float fPos = Mathf.Sqrt(x * x + y * y);
            if (x * ScrollDirection.x + y * ScrollDirection.y < 0.0f)
            {
                fPos = -fPos;
            }

            // Rounds to the nearest lock point, with halves going away from zero: 130 units at
            // lockDistance 50 gives 2.6, which becomes 3, a target of 150.
            float fFrac = fPos / lockDistance;
            int   iwhole = (int)fFrac;
            if (Mathf.Abs(fFrac - iwhole) >= 0.5f)
            {
                iwhole += (fFrac < 0.0f) ? -1 : 1;
            }

            float fNewDist = iwhole * lockDistance;

            float dx = fNewDist * ScrollDirection.x;
            float dy = fNewDist * ScrollDirection.y;

            // Both components are added, so this target matches scrollerIndexFromPosition.
            lockPosEnd = new Vector2(posStart0.x + dx, posStart0.y + dy);
            // Clamped so a lock near a limit settles inside the scroll range.
            lockPosEnd = limitPosition(lockPosEnd); 
        }

        if (fracLock >= 1.0f)
        {
            return;
        }

        float dT = (Time.realtimeSinceStartup - timeLockStart);

        // Once the duration has elapsed, the fraction is pinned to 1, which lands exactly on
        // lockPosEnd, and the index is reported once.
        if (dT >= lockDuration)
        {
            fracLock = 1.0f;
            int idx = scrollerIndexFromPosition();
            if (idx != iScrollerIndex)
            {
                iScrollerIndex = idx;
                doCallback();
            }
        }
        else
        {
            fracLock = dT / lockDuration;
             
           
        }
        float fx = fracLock * (lockPosEnd.x - lockPosStart.x);
        float fy = fracLock * (lockPosEnd.y - lockPosStart.y);

        float sx = lockPosStart.x + fx;
        float sy = lockPosStart.y + fy;

        this.transform.localPosition = new Vector3(sx, sy);
        limitPosition();
    }


    private void doCallback()
    {
        if (CallbackObject != null && !string.IsNullOrEmpty(CallbackMethod))
        {
            CallbackObject.SendMessage(CallbackMethod, iScrollerIndex);
        }
    }

    private void calculateVelocity()
    {
        // Full friction means no fling at all, so the lock begins on the next frame.
        if (friction >= 1.0f)
        {
            tapVelocity = Vector2.zero; 
            return;
        }

        // Only the last sampled interval is used, from the final drag frame to the release.
        float dT = (timePosEnd - timePosCur);

        if (dT <= 0.0f)
        {
            // A zero or negative interval falls back to one second, so the velocity equals the raw
            // last movement; otherwise 20 units over 0.05 s gives 400 units per second.
            dT = 1.0f;
        }
        float v = 1.0f / dT;

        tapVelocity = v * (localPositionDiff(tapPosCur, tapPosEnd));
       
    }

    /*
     * This function calculates the change in two tap positions and factors that in local to this deck.
    */
    private Vector2 localPositionDiff(Vector2 tapPos1, Vector2 tapPos2)
    {
        //  tapPosCur2 and tapPosEnd2 = tap1 and tap2 taken through the set scale.
        Vector2 diff = tapPos2 - tapPos1;
        // Multiplying by the direction drops the cross axis when the direction is axis-aligned: a
        // drag of (30,40) with direction (0,1) gives (0,40).
        Vector2 scaledDiff = new Vector2(diff.x * ScrollDirection.x, diff.y * ScrollDirection.y);

        //  convert scaled differrence back to a position in local space.
        Vector2 tapPosCur2 = transform.InverseTransformPoint(scaledDiff);
        scaledDiff = Vector2.zero; 
        // Transforming the origin as well and subtracting cancels this object's own position,
        // leaving only its rotation and scale applied to the difference.
        Vector2 tapPosEnd2 = transform.InverseTransformPoint(scaledDiff);

        float x = tapPosCur2.x - tapPosEnd2.x;
        float y = tapPosCur2.y - tapPosEnd2.y;

        return new Vector2(x, y);
    }

    private int scrollerIndexFromPosition()
    {
        // With locking off there are no index steps, so the last known index is kept.
        if (lockDistance <= 0.0f)
        {
            return iScrollerIndex;
        }
        float x = this.transform.localPosition.x - posStart0.x;
        float y = this.transform.localPosition.y - posStart0.y;

		float p = x * ScrollDirection.x + y * ScrollDirection.y;

		float fPos = Mathf.Sqrt(x * x + y * y);
		// The distance is made negative behind the start, so such positions report negative
		// indices.
		if (p < 0.0f)
        {
            fPos = -fPos;
        }

        float fFrac = fPos / lockDistance;
        int iwhole = (int)fFrac;

        // Rounds half away from zero by magnitude, so 2.5 gives 3 and -2.6 gives -3.
        if (Mathf.Abs(fFrac) - Mathf.Abs(iwhole) >= 0.5f)
        {
            iwhole += (fFrac < 0.0f) ? -1 : 1;
        }
        return iwhole;
    }

    private bool isTapScroll()
    {
        //  note that this beginning tap must be on the scroller, meaning it's close to the location of the tap,
        //  so we don't need to recheck for the position. Only time. 
        if (Time.realtimeSinceStartup - tapTimeStart > .40f)
        {
            return true;
        }
        float x = this.transform.localPosition.x - tapPosStart.x;
        float y = this.transform.localPosition.y - tapPosStart.y;

        // Otherwise the squared distance between the container's position and the tap start is
        // compared with 20% of lockDistance; at 50 that threshold is 10 units.
        float minLock = lockDistance * .20f; 
        if (x*x + y*y > minLock * minLock)
        {
            return true;
        }
        return false; 

    }
    public void autoscrollToIndex( int iIndex)
    {
        if (activeChildCount() <= 1)
        {
            return;
        }
        // A request that arrives mid-drag is dropped unless isTapScroll returns true.
        if (bDragging)
        {
            if (!isTapScroll())
            {
                return; 
            }
        }
        float fWhole = iIndex * lockDistance;

        // With a positive lockDistance, negative indices are ignored.
        if (fWhole < 0.0f)
        {
            return; 
        }

        // The duration comes from index distance, not actual position: from index 1 to 4 at 50 per
        // lock is 150 units, or 0.15 s at 1000 units per second.
        float fDist = Mathf.Abs((iScrollerIndex - iIndex) * lockDistance);

        autoscrollDuration = fDist / autoscrollSpeed;
        if (autoscrollDuration < autoscrollMinDuration)
        {
            autoscrollDuration = autoscrollMinDuration;
        }
 

        float x = fWhole * ScrollDirection.x;
        float y = fWhole * ScrollDirection.y;

         autoscrollStartPos = this.transform.localPosition; 
        // The ease begins from the container's current position and ends on the clamped target.
        autoscrollTargetPos = limitPosition(new Vector3(posStart0.x + x, posStart0.y + y));
        autoscrollStartTime = Time.realtimeSinceStartup;
        bAutoscroll = true; 
    }

    public void AutoLimit( int iAdjustMin, int iAdjustMax)
    {
        int i; 
        // Iterates every child and skips the inactive ones.
        int count = transform.childCount; 
        float fMinLoc = 999999.9f; 
        float fMaxLoc = -999999.9f; 

        for (i = 0; i < count; i++)
        {
            float f; 
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            // Any non-zero x component selects the x axis, otherwise y.
            if (ScrollDirection.x != 0.0f)
            {
                f = child.localPosition.x; 
            }
            else
            {
                f = child.localPosition.y; 
            }
            // Each active child widens the span by half a lock distance on either side; children
            // at 0, 50 and 100 with lockDistance 50 give -25 and 125.
            if (f - lockDistance*.5f < fMinLoc)
            {
                fMinLoc = f - lockDistance * .5f;
            }
            if (f + lockDistance*.5f > fMaxLoc)
            {
                fMaxLoc = f + lockDistance * .5f; 
            }
        }
        // Adjustments are whole lock distances added to each end.
        fMinLoc = fMinLoc + iAdjustMin * lockDistance;
        fMaxLoc = fMaxLoc + iAdjustMax * lockDistance; 

        ScrollLimitMin = fMinLoc;
        // The minimum is the lowest edge and the maximum is the span measured from it; the example
        // above gives -25 and 150.
        ScrollLimitMax = fMaxLoc - fMinLoc; 
    }

    /// <summary>
    /// Walks every child on each call; most movement methods do nothing when this returns 1 or
    /// less.
    /// </summary>
    private int activeChildCount()
    {
        int i;
        int count = transform.childCount;
        int countActive = 0; 
        for (i = 0; i < count; i++)
        {
            Transform child = transform.GetChild(i); 
            if (child.gameObject.activeInHierarchy)
            {
                countActive++; 
            }
        }
        return countActive; 
    }
}
