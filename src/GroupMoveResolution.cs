/*
 * Shifts a whole group of sprites so one chosen edge keeps its place relative to the screen edge
 * when the screen aspect differs from RefAspectRatio. prepFit measures the aspect and a stretch
 * factor, doFit chooses the horizontal or vertical pass, and each pass finds the outermost sprite
 * on the aligned side, works out where that sprite should sit, and moves this transform by the
 * difference so the children keep their layout. The component removes itself after one pass, in
 * Awake or on the first Update depending on ApplyOnUpdate.
 */
using UnityEngine;

/*
    This is to match button movement to Aspect Ratio
    When AspectCompareBig = 1.5 - that means the new aspect ratio will be 1.5 times greater than the standard aspect ratio
*/
public class GroupMoveResolution : MonoBehaviour {

    /// <summary>
    /// Only the member names matter: the passes compare against Left, Right, Up and Down and set
    /// their own sign, so these numeric values do not enter the math. None makes the matching pass
    /// log a warning and leave the group in place.
    /// </summary>
    public enum MoveResRightLeft {
        None = 0,
        Left = -1,
        Right = 1
    }

    public enum MoveResUpDown {
        None = 0,
        Up = -1,
        Down = 1
    }

    public bool ApplyOnUpdate;                              // default to false
    public MoveResRightLeft AlignLeftRight;
    public MoveResUpDown AlignUpDown;
    /// <summary>
    /// When set and carrying a SpriteRenderer, this single sprite defines the aligned edge instead
    /// of the group's own sprites.
    /// </summary>
    public GameObject AnchorObject;

    private float aspectUsed;                               // set in prepFit
    private float aspectCompareBig;                         // set in prepFit and used in doFit
    public float RefAspectRatio = 1.777778f;                // Width/Height

    // Use this for initialization
    void Awake() {
        // Even when prepFit returns false the component is still removed, so it never retries.
        if ( ApplyOnUpdate == false ) {
            bool bApply = prepFit();
            if ( bApply ) {
                doFit();
            }
            DestroyObject( this );
        }
    }

    // Update is called once per frame
    void Update () {
        if ( ApplyOnUpdate == true ) {
            bool bApply = prepFit();
            if ( bApply ) {
                doFit();
            }
            DestroyObject( this );
        }
    }


    /// <summary>
    /// The orthographic size cancels, so aspectUsed is Screen.width / Screen.height. A wide aspect
    /// above GameState.UberAspectNormalMax and up to UberAspectStretchMax returns false, leaving
    /// the group unmoved; otherwise aspectCompareBig is the larger ratio over the smaller, e.g.
    /// 2560x1080 gives 2.370 / 1.778 = 1.333.
    /// </summary>
    bool prepFit() {
        float orthographicSize = Camera.main.orthographicSize;                      // This is the radius of the vertical direction
        float height = orthographicSize * 2f;                                       // This is the size of the vertical direction
        float width = (height / Screen.height) * Screen.width;                      // This is the size of the horizontal direction
        aspectUsed = width / height;

        if ( aspectUsed >= (RefAspectRatio - 0.0001f) ) {
            // Wide Screen AR
            if ( aspectUsed > GameState.UberAspectNormalMax  &&  aspectUsed <= GameState.UberAspectStretchMax ) {
                return false;
            }
            aspectCompareBig = aspectUsed / RefAspectRatio;
        }
        else {
            // Tall Screen AR
            aspectCompareBig = RefAspectRatio / aspectUsed;
        }

        return true;
    }

    void doFit() {
        if ( aspectUsed >= (RefAspectRatio - 0.0001f) ) {
            // Wide Screen AR
            doFitWideRes();
        }
        else {
            // Tall Screen AR
            doFitTallRes();
        }
    }

    /// <summary>
    /// An AnchorObject without a SpriteRenderer is logged and then ignored, falling back to every
    /// SpriteRenderer under this object, its own included.
    /// </summary>
    SpriteRenderer[] getSpriteRenderers() {
        if ( AnchorObject != null ) {
            SpriteRenderer sr = AnchorObject.GetComponent<SpriteRenderer>();
            if ( sr == null ) {
                Debug.LogError( "GroupMoveResolution AnchorObject has no SpriteRenderer:" + AnchorObject.name );
            }
            else {
                return new SpriteRenderer[] { sr };
            }
        }
        return gameObject.GetComponentsInChildren<SpriteRenderer>();           // Get child renderers too for this component
    }

    void doFitTallRes() {
        if ( AlignUpDown == MoveResUpDown.None ) {
            Debug.Log( "Warning - AlignUpDown is set to None for " + gameObject.name );
            return;
        }
        Vector3 spriteCentered = Vector3.zero;
        SpriteRenderer[] srList = getSpriteRenderers();
        float spriteExtentsUsed = 0f;
        if ( srList == null ) {
            return;
        }
        // For Up the top edge (center plus scaled half-height) is sought and alignMult is +1; for
        // Down the bottom edge and -1.
        float alignMult = 1f;
        int alignIndex = 0;
        if ( AlignUpDown == MoveResUpDown.Up ) {
            alignMult = 1f;
            float extLine;
            float extLineMax = -1000000f;
            // Renderers with no sprite are skipped; the ±1000000 starting values let the first
            // real edge win.
            for ( int i=0; i<srList.Length; ++i ) {        // Go through all the sprites and find the extreme one for alignment
                if ( srList[i].sprite == null ) {
                    continue;
                }
                float extentsY = srList[i].sprite.bounds.extents.y * srList[i].transform.lossyScale.y;
                float spriteCenterY = srList[i].transform.position.y;
                extLine = spriteCenterY + extentsY;
                if ( extLine > extLineMax ) {
                    alignIndex = i;
                    extLineMax = extLine;
                    spriteExtentsUsed = extentsY;
                }
            }
            spriteCentered = srList[alignIndex].gameObject.transform.position;
        }
        else {
            alignMult = -1f;
            float extLine;
            float extLineMin = 1000000f;
            for ( int i=0; i<srList.Length; ++i ) {        // Go through all the sprites and find the extreme one for alignment
                if ( srList[i].sprite == null ) {
                    continue;
                }
                float spriteCenterY = srList[i].transform.position.y;
                float extentsY = srList[i].sprite.bounds.extents.y * srList[i].transform.lossyScale.y;
                extLine = spriteCenterY - extentsY;
                if ( extLine < extLineMin ) {
                    alignIndex = i;
                    extLineMin = extLine;
                    spriteExtentsUsed = extentsY;
                }
            }
            spriteCentered = srList[alignIndex].gameObject.transform.position;
        }
        // The correction works out to the edge times (factor − 1): a top sprite at y 3 with
        // half-height 0.5 and factor 1.2 has its edge 3.5 moved to 4.2 and its center to 3.7, so
        // the whole group rises by 0.7.
        float moveStart = spriteCentered.y + (spriteExtentsUsed * alignMult);
        float moveEnd = moveStart * aspectCompareBig;
        float moveDist = moveEnd - (spriteExtentsUsed * alignMult);
        GameObject go = srList[alignIndex].gameObject;
        float singleObjectCorrection = moveDist - go.transform.position.y;
        Vector3 vp = this.transform.position;
        // Moving this transform rather than the sprite shifts every child by the same amount,
        // keeping their spacing.
        this.transform.position = new Vector3( vp.x, vp.y + singleObjectCorrection, vp.z );
    }

    void doFitWideRes()  {
        if ( AlignLeftRight == MoveResRightLeft.None ) {
            Debug.Log( "Warning - AlignLeftRight is set to None for " + gameObject.name );
            return;
        }
        Vector3 vCentered = Vector3.zero;
        SpriteRenderer[] srList = getSpriteRenderers();
        float spriteExtentsUsed = 0f;
        if ( srList == null ) {
            return;
        }
        float alignMult = 1f;
        int alignIndex = 0;
        // Left seeks the smallest left edge with alignMult -1; Right, the else branch, seeks the
        // largest right edge with +1.
        if ( AlignLeftRight == MoveResRightLeft.Left ) {
            alignMult = -1f;
            float extLine;
            float extLineMin = 1000000f;
            for ( int i=0; i<srList.Length; ++i ) {        // Go through all the sprites and find the extreme one for alignment
                if ( srList[i].sprite == null ) {
                    continue;
                }
                float spriteCenterX = srList[i].transform.position.x;
                float extentsX = srList[i].sprite.bounds.extents.x * srList[i].transform.lossyScale.x;
                extLine = spriteCenterX - extentsX;
                if ( extLine < extLineMin ) {
                    alignIndex = i;
                    extLineMin = extLine;
                    spriteExtentsUsed = extentsX;
                }
            }
            vCentered = srList[alignIndex].gameObject.transform.position;
        }
        else {
            alignMult = 1f;
            float extLine;
            float extLineMax = -1000000f;
            for ( int i=0; i<srList.Length; ++i ) {        // Go through all the sprites and find the extreme one for alignment
                if ( srList[i].sprite == null ) {
                    continue;
                }
                float spriteCenterX = srList[i].transform.position.x;
                float extentsX = srList[i].sprite.bounds.extents.x * srList[i].transform.lossyScale.x;
                extLine = spriteCenterX + extentsX;
                if ( extLine > extLineMax ) {
                    alignIndex = i;
                    extLineMax = extLine;
                    spriteExtentsUsed = extentsX;
                }
            }
            vCentered = srList[alignIndex].gameObject.transform.position;
        }

        float moveStart = vCentered.x + (spriteExtentsUsed * alignMult);
        float moveEnd = moveStart * aspectCompareBig;
        float moveDist = moveEnd - (spriteExtentsUsed * alignMult);
        GameObject go = srList[alignIndex].gameObject;
        // As in the vertical pass, the shift equals the aligned edge's x times (factor − 1), so an
        // edge at x -8 with factor 1.333 moves the group left by about 2.67.
        float singleObjectCorrection = moveDist - go.transform.position.x;

        Vector3 vp = this.transform.position;        
        this.transform.position = new Vector3( vp.x + singleObjectCorrection, vp.y, vp.z );
    }
}
