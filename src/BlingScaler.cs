/*
 * Scales an object's local x and y from the scale it has on its first Update to scaleTarget,
 * starting at timeStart on the unscaled real-time clock and easing through Interpo.FracToMode over
 * duration seconds, while z is kept; once the time is up it sets the exact target and removes only
 * this component.
 */
using UnityEngine;

/*
 * Scales the object towards a target scale over time
 */

public class BlingScaler : MonoBehaviour
{    
    public float timeStart;
    public float duration;
    public InterpMode interpMode;
    public Vector2 scaleTarget = Vector2.one;

    Vector2 scaleStart;
    float scaleZ;

    bool bGetScale;
    bool bDead;

    void Awake() {
    }
    void Start() {
        bGetScale = true;        
    }

    void Update() {
        if ( bDead ) {
            return;
        }
        if ( bGetScale ) {
            bGetScale = false;
            scaleZ = transform.localScale.z;
            scaleStart.x = transform.localScale.x;
            scaleStart.y = transform.localScale.y;
        }        
        float age = Time.realtimeSinceStartup - timeStart;
        if ( age <= 0f ) {
            return;
        }
        if ( age >= duration ) {
            transform.localScale = new Vector3( scaleTarget.x, scaleTarget.y, scaleZ );    
            bDead = true;
            DestroyObject( this ); 
            return;
        }
        // Example: age 0.5 of duration 2 in LINEAR mode gives 0.25, so an x going from 1 to 3
        // becomes 1.5.
        float frac = age / duration;
        float interpFrac = Interpo.FracToMode( frac, interpMode );
        float scaleX = (1f - interpFrac) * scaleStart.x + interpFrac * scaleTarget.x; 
        float scaleY = (1f - interpFrac) * scaleStart.y + interpFrac * scaleTarget.y; 
        transform.localScale = new Vector3( scaleX, scaleY, scaleZ );
    }
}
