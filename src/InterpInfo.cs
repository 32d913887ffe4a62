/*
 * Holds one timed blend from startValue to endValue: init stamps the start on the unscaled
 * real-time clock, and each update turns elapsed time into an eased fraction through
 * Interpo.FracToMode.
 */
using UnityEngine;

// Values used to interpolate values over time
public class InterpInfo
{
    float frac;
    float durationI = 1f;
    public InterpMode interpMode;
    public float startValue;
    public float startTime;
    public float endValue;
    public float duration;  
    
    public InterpInfo() {
    }
        
    public void init(float startValue_, float endValue_, float duration_) {
        startValue = startValue_;
        startTime = Time.realtimeSinceStartup;
        endValue = endValue_;
        duration = duration_;
        if ( durationI > 0 ) {
            durationI = 1f / duration;
        }        
    }
    public void init( float startValue_, float endValue_, float duration_, InterpMode im ) {
        init( startValue_, endValue_, duration_ );
        interpMode = im;        
    }

    /// <summary>
    /// Returns true with exactly endValue once duration has passed; otherwise, e.g. age 0.5 of
    /// duration 2, frac is 0.25 and LINEAR yields a quarter of the way.
    /// </summary>
    public bool update( out float value ) {
        float age = Time.realtimeSinceStartup - startTime;
        if ( age >= duration ) {
            value = endValue;
            return true;    // done
        }
        frac = age * durationI;
        float interpFrac = Interpo.FracToMode( frac, interpMode );
        value = (1f - interpFrac) * startValue + interpFrac*endValue;
        return false;   // not done with interping
    }

    /// <summary>
    /// Eases the fraction stored by the latest update, so it reads 0 before any update.
    /// </summary>
    public float getInterpFrac() {
        return Interpo.FracToMode( frac, interpMode );
    }
}
