/*
 * Drives a SpriteRenderer's color toward a target along a straight line over unscaled real time.
 * fadeto, fadein, fadeout and fadeColor record the start color, target and start time; Update then
 * blends each frame until the duration ends and snaps to the exact target, which done() reports.
 * The force methods set the color at once and cancel any running change.
 */
using UnityEngine;

/*
 * Fader changes color and alpha on a SpriteRenderer
 */

public class Fader : MonoBehaviour
{       
    bool bChanging;
    float changeTimeStart;
    float changeDuration;    
    Color colorStart = Color.white;        
    Color colorTarget = Color.white;

    private SpriteRenderer sr;                      // Just for caching; no need to save

    void Awake() {
        sr = GetComponent<SpriteRenderer>();
    }
    void Start() {        
    }

    /// <summary>
    /// Straight per-channel blend: f 0.25 from alpha 1 to 0 gives 0.75.
    /// </summary>
    Color interpColor( Color c0, Color c1, float f ) {
        float fc = 1f - f;
        float r = fc * c0.r + f * c1.r;
        float g = fc * c0.g + f * c1.g;
        float b = fc * c0.b + f * c1.b;
        float a = fc * c0.a + f * c1.a;
        return new Color( r, g, b, a );
    }

    void Update() {
        if ( bChanging ) {
            updateChange();
        }
    }

    public bool done() {
        return ( bChanging == false );
    }
    
    void updateChange() {
        float time = Time.realtimeSinceStartup;
        float age = time - changeTimeStart;
        if ( age >= changeDuration ) {
            bChanging = false;
            sr.color = colorTarget;
            return;
        }
        
        float f = age / changeDuration;
        sr.color = interpColor( colorStart, colorTarget, f );
    }

    public float alpha() {
        return sr.color.a;
    }
    public void fadein( float duration_ ) {        
        fadeto( 1f, duration_ );
    }

    public void fadeout( float duration_ ) {
        fadeto( 0f, duration_ );
    }

    /// <summary>
    /// Clearing bChanging first means a call whose alpha already matches still stops any fade in
    /// progress. Only alpha changes and RGB stays at the current color; alf is not clamped here,
    /// unlike in forceAlpha.
    /// </summary>
    public void fadeto( float alf, float duration_ ) {
        bChanging = false;
        if ( alpha() == alf ) {
            return;
        }
        // Durations of 0.001 s or less apply the alpha at once.
        if ( duration_ <= 0.001f ) {
            forceColor( new Color( sr.color.r, sr.color.g, sr.color.b, alf ) );
            return;
        }

        bChanging = true;
        changeTimeStart = Time.realtimeSinceStartup;
        changeDuration = duration_;
        colorStart = sr.color;
        colorTarget = new Color( sr.color.r, sr.color.g, sr.color.b, alf );
    }

    public void forceColor( Color c ) {
        bChanging = false;
        sr.color = c;       
    }

    public void forceAlpha( float alf ) {
        bChanging = false;                          // stop the moving
        if ( alf < 0f ) {
            alf = 0f;
        }
        else if ( alf > 1f ) {
            alf = 1f;
        }
        sr.color = new Color( sr.color.r, sr.color.g, sr.color.b, alf );     
    }

    /// <summary>
    /// Unlike fadeto, this starts a change even when the color already matches, and it can move all
    /// four channels.
    /// </summary>
    public void fadeColor( Color c, float duration_ ) {
        if ( duration_ <= 0.001f ) {
            forceColor( c );
            return;
        }
        bChanging = true;
        changeTimeStart = Time.realtimeSinceStartup;
        changeDuration = duration_;
        colorStart = sr.color;
        colorTarget = c;
    }
}
