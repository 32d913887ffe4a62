using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FTPoint1
{
    public float t;         // time
    public float f;         // function

    // Derived param
    public QuadraticInterpolator qi = new QuadraticInterpolator();
    public FTPoint1() {
    }
    public FTPoint1( float t_, float f_ ) {
        t = t_;
        f = f_;
    }
}

/// <summary>
/// Orders points by time only; equal times compare equal, and List.Sort is not stable.
/// </summary>
public class FTComparer : IComparer<FTPoint1>
{
    public int Compare( FTPoint1 ft0, FTPoint1 ft1 ) {
        if ( ft0.t < ft1.t ) {
            return -1;
        }
        else if ( ft0.t > ft1.t ) {
            return 1;
        }
        return 0;
    }
}

/* Initial Version of a time/function arbitrary path where there are a bunch of time/function pairs
   The path is smoothed between the t/f pairs
*/
public class InterpPathV1
{
    bool bRefresh;
    List<FTPoint1> points = new List<FTPoint1>();

    FTComparer ftComparer = new FTComparer();

    public InterpPathV1() {
    }

    public void addPoint( float t, float f ) {
        FTPoint1 p = new FTPoint1( t, f );
        addPoint( p );
    }
       
    public void addPoint( FTPoint1 p ) {        
        points.Add( p );        
        // Curves are rebuilt lazily on the next f call, and only when there are two or more
        // points.
        bRefresh = (points.Count > 1);
    }

    public void addPoints( List<FTPoint1> pList ) {
        if ( pList == null ) {
            Debug.LogError( "Point list is null in InterpPath addPoints" );
            return;
        }

        for ( int i=0; i<pList.Count; ++i ) {
            points.Add( pList[i] );        
        }
        bRefresh = (points.Count > 1);
    }

    // f must be time based right now
    public float f( float t ) {
        if ( points.Count == 0 ) {
            return 0f;
        }
        else if ( points.Count == 1 ) {
            return (points[0].f);
        }

        refresh();

        // Short Circuits
        if ( t <= points[0].t ) {
            return points[0].qi.y( t );
        }

        int maxIndex = (points.Count - 1);
        if ( t >= points[maxIndex].t ) {
            return points[maxIndex].qi.y( t );
        }

        int index = -1;

        // Short lists are searched linearly from the end; longer lists use the coarse search.
        if ( maxIndex <= 8 ) {
            for ( int i=maxIndex-1; i>=0; --i ) {
                if ( t >= points[i].t ) {
                    index = i;
                    break;
                }
            }
        }
        else {
            index = binarySearchTime( t );
        }

        if ( index == -1 ) {
            Debug.Log( "InterpPath failed to find time t = " + t.ToString() );
            return 0f;
        }

        // Both neighbours' curves are evaluated and blended by distance. With t at a quarter of
        // the gap, the left weight is 0.75.
        float y0 = points[index].qi.y( t );
        float y1 = points[index + 1].qi.y( t );
        float dt0 = t - points[index].t;
        float dt1 = points[index+1].t - t;
        float d = dt0 + dt1;
        float f0 = dt1 / d;
        float f1 = 1f - f0;
        return (float)(f0 * y0 + f1 * y1);
    }

    private int binarySearchTime( float t ) {
        // Needs at least two points and requires t to be inside the range; each step halves the
        // stride, never going below one.
        int index = points.Count / 2;           // start in the middle and shift around with gradually shorter search diameter
        int diameter = (points.Count / 4);      // This makes the search stop at eight items (more or less) max. Still slows to linear a point, but overall a large speedup
        int maxIndex = (points.Count - 1);
        while ( true ) {            
            if ( t >= points[index].t ) {
                if ( t < points[index + 1].t ) {
                    return index;
                }
                index += diameter;
                if ( index >= maxIndex ) {           // keep within the bounds
                    index = (maxIndex - 1);
                }
            }
            else {
                index -= diameter;
                if ( index < 0 ) {                  // keep within the bounds
                    index = 0;
                }
            }
            diameter = (diameter + 1) / 2;          // slows the search, but never stops it - avoids crash. Searches the last points linearly since any approach would be slower
        }
    }

    private void refresh() {
        if ( bRefresh == false ) {
            return;
        }
        bRefresh = false;       
        points.Sort( ftComparer );

        int i = 0;                          // use for the three-point loop after this is finished
        int max = 0;
        // A mirrored phantom point before the first point and after the last gives the end points
        // a three-point curve. Duplicate times make init reject that curve.
        float df = points[1].f - points[0].f;       // Need to fake the start and end for the first and last points to interpolate
        float dt = points[1].t - points[0].t;
        float fakeT = points[0].t - dt;
        float fakeF = points[0].f - df;                        

        points[0].qi.init( fakeT, fakeF, points[0].t, points[0].f, points[1].t, points[1].f );

        max = (points.Count - 1);
        df = points[max].f - points[max-1].f;       // Need to fake the start and end for the first and last points to interpolate
        dt = points[max].t - points[max-1].t;
        fakeT = points[max].t + dt;
        fakeF = points[max].f + df;

        points[max].qi.init( points[max-1].t, points[max-1].f, points[max].t, points[max].f, fakeT, fakeF );

        for ( i=1; i<max; ++i ) {
            points[i].qi.init( points[i-1].t, points[i-1].f, points[i].t, points[i].f, points[i+1].t, points[i+1].f );
        }    
    }
}
