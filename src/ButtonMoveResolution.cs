/*
 * Pushes a single object outward so it keeps its place relative to the screen edge when the screen
 * aspect differs from RefAspectRatio. prepFit measures the aspect and a stretch factor, doFit
 * picks the horizontal or vertical move with the same wide/tall test, and the component then
 * removes itself, in Awake or on its first Update depending on ApplyOnUpdate.
 */
using UnityEngine;

public class ButtonMoveResolution : MonoBehaviour {

    public bool ApplyOnUpdate;                              // default to false

    private float aspectUsed;                               // set in prepFit
    private float aspectCompareBig;                         // set in prepFit and used in doFit
    public float RefAspectRatio = 1.777778f;                // Width/Height

    // Use this for initialization
    void Awake() {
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
    /// The orthographic size cancels out, so aspectUsed is just Screen.width / Screen.height, and
    /// aspectCompareBig is the larger ratio over the smaller: 2560x1080 gives 2.370 / 1.778 =
    /// 1.333, and 4:3 gives 1.778 / 1.333 = 1.333. Returning false skips the move when a wide
    /// aspect lies above GameState.UberAspectNormalMax and at most UberAspectStretchMax.
    /// </summary>
    bool prepFit() {
        float orthographicSize = Camera.main.orthographicSize;                      // This is the radius of the vertical direction
        float height = orthographicSize * 2f;                                       // This is the size of the vertical direction
        float width = (height / Screen.height) * Screen.width;                      // This is the size of the horizontal direction
        aspectUsed = width / height;

        // The 0.0001 tolerance keeps a ratio stored as 1.777778 counting as wide; doFit repeats
        // this exact test, so both agree on the branch.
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
    /// Scales the object's far vertical edge, not its center: with y 4, half-height 1 and factor
    /// 1.333, the top edge 5 goes to 6.667 and the center to 5.667. A negative y measures the
    /// bottom edge instead, so the object moves further down.
    /// </summary>
    void doFitTallRes() {
        Vector3 vp = this.transform.position;
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
        float extentsY = 0f;
        if ( sr == null ) {
            // Only when the object has no SpriteRenderer of its own is the largest scaled
            // half-height among the renderers found here used; renderers with no sprite are
            // skipped.
            SpriteRenderer[] sra = gameObject.GetComponentsInChildren<SpriteRenderer>();           // Get child renderers too for this component
            if ( sra == null ) {
                return;
            }
            for ( int i=0; i<sra.Length; ++i ) {
                if ( sra[i].sprite == null ) {
                    continue;
                }
                float extY = sra[i].sprite.bounds.extents.y * sra[i].transform.lossyScale.y;
                if ( extY > extentsY ) {
                    extentsY = extY;
                }
            }
        }
        else {
            extentsY = sr.sprite.bounds.extents.y * this.transform.lossyScale.y;
        }

        float dirY = 1f;
        if ( vp.y < 0f ) {
            dirY *= -1f;
        }
        float moveStart = vp.y + (extentsY * dirY);
        float moveEnd = moveStart * aspectCompareBig;
        float moveDist = moveEnd - (extentsY * dirY);
        this.transform.position = new Vector3( vp.x, moveDist, vp.z );
    }

    /// <summary>
    /// Same edge scaling as doFitTallRes along x, with a negative x moving the object further left.
    /// </summary>
    void doFitWideRes()  {
        Vector3 vp = this.transform.position;
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
        float extentsX = 0f;
        if ( sr == null ) {
            SpriteRenderer[] sra = gameObject.GetComponentsInChildren<SpriteRenderer>();           // Get child renderers too for this component
            if ( sra == null ) {
                return;
            }
            for ( int i=0; i<sra.Length; ++i ) {
                if ( sra[i].sprite == null ) {
                    continue;
                }
                float extX = sra[i].sprite.bounds.extents.x * sra[i].transform.lossyScale.x;
                if ( extX > extentsX ) {
                    extentsX = extX;
                }
            }
        }
        else if ( sr == null || sr.sprite == null || this.transform == null ) {
            Debug.LogError( "doFitWideRes()  null Sprite renderer for Gameobject named = " + gameObject.name );
        }
        else {
            extentsX = sr.sprite.bounds.extents.x * this.transform.lossyScale.x;
        }

        float dirX = 1f;
        if ( vp.x < 0f ) {
            dirX *= -1f;
        }
        float moveStart = vp.x + (extentsX * dirX);
        float moveEnd = moveStart * aspectCompareBig;
        float moveDist = moveEnd - (extentsX * dirX);
        this.transform.position = new Vector3( moveDist, vp.y, vp.z );
    }
}
