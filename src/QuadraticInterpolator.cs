using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fits y = a0 + a1*x + a2*x^2 through three points. Until a valid init runs, the coefficients stay
/// at 0 or keep their previous fit.
/// </summary>
public class QuadraticInterpolator {

float a0, a1, a2;

public QuadraticInterpolator () {
}

public void init (float x0_, float y0_, float x1_, float y1_, float x2_, float y2_) {
	List<Vector2> sorted = sortX (x0_,y0_,x1_,y1_,x2_,y2_);
	// These values are sorted by x ascending
	float x0 = sorted [0].x;
	float y0 = sorted [0].y;
	float x1 = sorted [1].x;
	float y1 = sorted [1].y;
	float x2 = sorted [2].x;
	float y2 = sorted [2].y;

	// This assumes x0,x1,x2 are given in sorted order
	if ((x0 == x1) || (x0 == x2) || (x1 == x2)) {
		Debug.Log ("ERROR: QuadraticInterpolator requires three different x positions for initialization.");
		return;
	}

	// We can calc a1 by comparing differences along y and x axes between any two sets of the three points
	// First try (x0,x2) and (x1,x2). We will eliminate a0 in the process and isolate a1.
	float x02 = (x0*x0); // x squared
	float x12 = (x1*x1); // x squared
	float x22 = (x2*x2); // x squared
	
	// a2 canceling terms
	float ac = ((x2-x1)*(x22-x02)) - ((x2-x0)*(x22-x12));
	float ar = ((x22-x12)*(y2-y0)) - ((x22-x02)*(y2-y1));
	// ac is nonzero for three distinct x values. Example: points (0,0), (1,1), (2,4) give ac = 2,
	// ar = 0, so a1 = 0, a2 = 1 and a0 = 0.
	a1 = -ar / ac;
	
	// a2 from the divided differences of the three points
	a2 = (((y2 - y0) / (x2 - x0)) - ((y1 - y0) / (x1 - x0))) / (x2 - x1);
	
	// a0 from y0 = a0 + (a1*x0) + (a2*x0*x0) so:
	// a0 = y0 - (a1*x0) - (a2*x0*x0)
	a0 = y0 - (a1*x0) - (a2*(x02));	
}

public void init (Vector2 p0, Vector2 p1, Vector2 p2) {
	init (p0.x,p0.y,p1.x,p1.y,p2.x,p2.y);
}

/// <summary>
/// Sorts the x values ascending and carries each y with its x. The result is three points in sorted
/// order.
/// </summary>
private List<Vector2> sortX (float x0, float y0, float x1, float y1, float x2, float y2) {
	List<float> x = new List<float>(); // The three x values
	x.Add (x0);
	x.Add (x1);
	x.Add (x2);
	
	List<float> y = new List<float>(); // The three y values
	y.Add (y0);
	y.Add (y1);
	y.Add (y2);
	
	// Bubble the pairs by x (assumes three values so no need to loop to general length)
	int i;
	bool bTested = true;
	while (bTested) {
		// Keep bubbling while we make a change (bTested == true)
		bTested = false;
		for (i = 0; i < 2; i++) {
			if (x[i] > x[i+1]) {
				bTested = true;
				// Swap the x pair
				float temp = x[i];
				float temp2 = y[i];
				x[i] = x[i+1];
				y[i] = y[i+1];
				x[i+1] = temp;
				y[i+1] = temp2;
			}
		}
	}
	
	return new List<Vector2>(){new Vector2(x[0],y[0]),new Vector2(x[1],y[1]),new Vector2(x[2],y[2])};
}

public float y (float x) {
	return a0 + (a1*x) + (a2*x*x);
}
}
