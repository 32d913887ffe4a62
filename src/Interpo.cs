using UnityEngine;

// Interpolation Utilities - many types of interpolation:   linear, slow-fast, fast-slow, fast-slow-fast

public class Interpo {

    //  Interpolate a function with a fractional value from zero to one with one of the InterpMode types
    public static float FracToMode( float interpFrac, InterpMode mode ) {
        // The input is clamped to [0,1], so every mode maps 0 to 0 and 1 to 1.
        if ( interpFrac < 0f ) {
            interpFrac = 0f;
        }
        else if ( interpFrac > 1f ) {
            interpFrac = 1f;
        }
        switch ( mode ) {
        case InterpMode.LINEAR:
            return interpFrac;
        case InterpMode.FAST_SLOW:
            return Mathf.Sqrt( interpFrac );
        case InterpMode.SLOW_FAST:
            return interpFrac * interpFrac;
        case InterpMode.SLOW_FAST_SLOW:
            return SFS( interpFrac );
        case InterpMode.FAST_SLOW_FAST:
            return FSF( interpFrac );
        default:
            return interpFrac;
        }       
    }

    /// <summary>
    /// Quadratic ease in and out; at 0.25 it gives 0.125 and at 0.75 it gives 0.875, meeting at
    /// 0.5.
    /// </summary>
    static float SFS( float frac ) {
        if ( frac <= 0.5f ) {
            return 2*frac*frac;
        }
        float x = 1 - frac;
        return 1f - 2f * x * x;
    }

    /// <summary>
    /// Square-root rise to 0.5, then quadratic to 1; at 0.125 it gives 0.25.
    /// </summary>
    static float FSF( float frac ) {
        if ( frac < 0.5f ) {
            float f = frac * 2.0f;
            float s = Mathf.Sqrt( f );
            return 0.5f * s;
        }
        float x = 2f * (frac - 0.5f);
        float s2 = x * x;
        float lastHalf = 0.5f + (0.5f * s2);
        return lastHalf;
    }
}
