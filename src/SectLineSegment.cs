using UnityEngine;

public class SectLineSegment {
private float m;    // Slope
private float b; // yInt
private float theta; // Angle

/// <summary>
/// Any change to P0 or P1 sets this, so Slope, YIntercept and Angle are only valid after refresh().
/// </summary>
private bool bNeedToRefresh = true; // Used to compute m, b, and theta lazily -- only when they get returned from a get request

private Vector2 p0 = Vector2.zero;
private Vector2 p1 = Vector2.one;

public SectLineSegment (){}
public SectLineSegment (Vector2 p0_, Vector2 p1_){p0 = p0_; p1 = p1_;}
public SectLineSegment (float x0, float y0, float x1, float y1){p0 = new Vector2 (x0, y0);
	p1 = new Vector2 (x1, y1);}

public Vector2 P0 {
	get {return p0;}
	set {bNeedToRefresh=true; p0 = value;}
}
public Vector2 P1 {
	get {return p1;}
	set {bNeedToRefresh=true; p1 = value;}
}

/// <summary>
/// Before the first refresh() these return 0. For a vertical segment, b keeps its previous value.
/// </summary>
public float Slope {get {return m;}} // The "Slope" of a vertical will be returned as float.MaxValue because of division by zero during lazy compute
public float YIntercept {get {return b;}}
public float Angle {get {return theta;}}
public Vector2 Center {
	get {
		float cx = 0.5f * (p0.x + p1.x);
		float cy = 0.5f * (p0.y + p1.y);
		return new Vector2(cx,cy);
	}
}

public void refresh () {
	if (!bNeedToRefresh) return; // Lazy compute: only recalculate after the points change

	// First, swap them since we're going to be using them relative to lowest x value
	bNeedToRefresh = false;
	// refresh may swap P0 and P1, so after any hit test P0 is the end with the lower x.
	if (p0.x > p1.x) {
		Vector2 temp = p0;
		p0 = p1;
		p1 = temp;
	}

	float dx = p1.x - p0.x;
	if (dx == 0.0f) {
		// Vertical line really sucks for slope (divided by zero) -- probably want to special case intersections with this
		m = float.MaxValue;
		theta = Mathf.PI/2.0f; // Angle of a vertical line from horizontal
	} else {
		float dy = p1.y - p0.y;
		m = dy / dx;
		b = p0.y - (m*p0.x);
		// Angle lies in (-PI/2, PI/2) because dx > 0 here.
		theta = Mathf.Atan2 (dy,dx);
	}
}

}
