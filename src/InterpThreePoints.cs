using System.Collections.Generic;
using UnityEngine;

/*
 Interpolate a smooth curve across three points

  This takes three points and initializes y and partial derivative at each point.
  Then when interpolated, it blends the tangent lines of the two points that are left and right of x,
  weighted by the distance of x to each of them.

  Initialize it first or it returns zero. Can be called repeatedly without re-initing.

Initialization
dx01 = x1 - x0
dx02 = x2 - x0
dx12 = x2 - x1

m0 = (y1 - y0) / (x1 - x0)  partial derivative at 0
m1 = ((x2-x1) * m0) / (x2-x0) + ((x1-x0) * m2) / (x2-x0)    partial derivative at 1
m2 = (y2 - y1) / (x2 - x1)  partial derivative at 2

Interp at x between left point l and right point r:
 y = (xr - x)/(xr - xl) * (yl + ml*(x - xl)) + (x - xl)/(xr - xl) * (yr + mr*(x - xr))
*/
public class InterpThreePoints
{
    float x0, y0;
    float x1, y1;
    float x2, y2;
    float m0, m1, m2;
    float dx01, dx02, dx12;
    float dx01I, dx02I, dx12I;

    public void init( float x0_, float y0_, float x1_, float y1_, float x2_, float y2_ ) {
        List<Vector2> l = sortX( x0_, y0_, x1_, y1_, x2_, y2_ );
        x0 = l[0].x;
        y0 = l[0].y;
        x1 = l[1].x;
        y1 = l[1].y;
        x2 = l[2].x;
        y2 = l[2].y;

        // With repeated x the earlier state is kept, so a fresh instance returns 0.
        if ( x0 == x1  ||  x0 == x2  ||  x1 == x2 ) {
            Debug.Log( "ERROR: InterpThreePoints requires three different x positions for initialization." );
            return;
        }

        m0 = (y1 - y0) / (x1 - x0);
        m2 = (y2 - y1) / (x2 - x1);

        dx01 = x1 - x0;
        dx12 = x2 - x1;
        dx02 = x2 - x0;
        dx01I = 1f / dx01;
        dx12I = 1f / dx12;
        dx02I = 1f / dx02;

        float side0 = (x2-x1) * dx02I;        
        float side1 = (x1-x0) * dx02I;        
        // The middle slope is the neighbouring chord slopes, each weighted by the far side's span.
        // Example: spans 1 and 3 weight m0 by 0.75.
        m1 = side0 * m0 + side1 * m2;
    }

    public void init( Vector2 p0, Vector2 p1, Vector2 p2 ) {
        init( p0.x, p0.y, p1.x, p1.y, p2.x, p2.y );
    }

    private List<Vector2> sortX( float x0, float y0, float x1, float y1, float x2, float y2 ) {
        List<float> lx = new List<float>();
        lx.Add( x0 );
        lx.Add( x1 );
        lx.Add( x2 );
        List<float> ly = new List<float>();
        ly.Add( y0 );
        ly.Add( y1 );
        ly.Add( y2 );
        int i;
        bool bSwitched = true;
        while ( bSwitched ) {
            bSwitched = false;
            for ( i=0; i<2; ++i ) {
                if ( lx[ i ] > lx[ i+1 ] ) {
                    bSwitched = true;
                    float xtemp = lx[ i ];
                    float ytemp = ly[ i ];
                    lx[ i ] = lx[ i+1 ];
                    ly[ i ] = ly[ i+1 ];
                    lx[ i+1 ] = xtemp;
                    ly[ i+1 ] = ytemp;
                }
            }
        }

        return new List<Vector2> { new Vector2( lx[0], ly[0] ), new Vector2( lx[1], ly[1] ), new Vector2( lx[2], ly[2] ) };
    }

    public float y( float x ) {
        float xmid;
        float lpow;
        float lside;
        float rside;
        // Between two nodes, each node's tangent line is weighted linearly by how near x is to
        // that node.
        if ( x <= x1 ) {
            lside = y0 + m0 * (x - x0);
            rside = y1 + m1 * (x - x1);
            xmid = (x - x0) * dx01I;
            lpow = (x1 - x) * dx01I;
        }
        else {
            lside = y1 + m1 * (x - x1);
            rside = y2 + m2 * (x - x2);
            xmid = (x - x1) * dx12I;
            lpow = (x2 - x) * dx12I;
        }
        return lpow * lside + xmid * rside;
    }
}
