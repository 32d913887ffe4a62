using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rectangle rotated by Angle in radians about its center. Its corners, edge segments and bounding
/// circle are cached until Center or Angle changes. Width and height are fixed after construction.
/// </summary>
public class SectRect {
private float theta;
private Vector2 pCenter;
private float w0, h0; // width and height before being rotated

private float cs;	// Cos of theta
private float sn;	// Sin of theta

/// <summary>
/// The corners are in world coordinates with no rotation, counter-clockwise from bottom-left. Point
/// tests use them as bounds: [0].x..[1].x and [0].y..[2].y.
/// </summary>
private Vector2[] aPoints0 = new Vector2[4]; // The unrotated local points (pre-rotation)
private Vector2[] aPoints = new Vector2[4];	// Points converted to world space after rotation

private SectCircle boundingCircle; // Calculated by refresh

private List<SectLineSegment> listSegments = new List<SectLineSegment>();
private List<Vector2> listHits = new List<Vector2>();

private bool bNeedToRefresh = true;

public SectRect (){}
public SectRect (Vector2 center, float width, float height){
	pCenter = center;
	w0 = width;
	h0 = height;
}
public SectRect (Vector2 center, float width, float height, float angle){
	pCenter = center;
	w0 = width;
	h0 = height;
	theta = angle;
}

public Vector2 Center {
	get{ return pCenter; }
	set {bNeedToRefresh = true; pCenter = value;}
}
		
public float Angle {
	get{ return theta; }
	set {bNeedToRefresh = true; theta = value;}
}

public void refresh () {
	if (!bNeedToRefresh) return;

	bNeedToRefresh = false;

	float x = pCenter.x;
	float y = pCenter.y;
	float w = 0.5f * w0;
	float h = 0.5f * h0;

	// First calc local points as if zero angle, centered from the center of the rectangle
	aPoints0[0] = new Vector2 (x-w,y-h);
	aPoints0[1] = new Vector2 (x+w,y-h);
	aPoints0[2] = new Vector2 (x+w,y+h);
	aPoints0[3] = new Vector2 (x-w,y+h);

	int i;

	// Then calc world-space points by rotating each of the local points by theta
	if (theta == 0.0f) {
		// Zero angle case is easy
		cs = 1.0f;
		sn = 0.0f;
		// The copy is a plain value copy, so aPoints and aPoints0 remain separate arrays.
		for (i = 0; i < 4; i++) aPoints[i] = aPoints0[i];
	} else {
		// Rotate the local points by theta; theta is in radians
		cs = Mathf.Cos (theta);
		sn = Mathf.Sin (theta);
		for (i = 0; i < 4; i++) {
			float lx = aPoints0[i].x - pCenter.x;
			float ly = aPoints0[i].y - pCenter.y;
			aPoints[i].x = pCenter.x + (lx*cs) - (ly*sn);
			aPoints[i].y = pCenter.y + (ly*cs) + (lx*sn);
		}
	}

	// Use the diagonal of the rectangle to get a bounding circle
	float r = Mathf.Sqrt(w0*w0 + h0*h0);
	boundingCircle = new SectCircle (pCenter, r);

	// Recalc the four segments on the perimeter of the rectangle, ordered.
	listSegments.Clear ();
	listSegments.Add (new SectLineSegment(aPoints[0], aPoints[1]));
	listSegments.Add (new SectLineSegment(aPoints[1], aPoints[2]));
	listSegments.Add (new SectLineSegment(aPoints[2], aPoints[3]));
	listSegments.Add (new SectLineSegment(aPoints[3], aPoints[0]));
}

public bool Hit (Vector2 p) {
	refresh (); // Need to get axis-aligned rectangle points crunched first

	// Rotate the points into the rectangle's space, by angle -theta, and see if the point is within the rectangle's bounding coords
	float smallx;
	float smally;
	float lx = p.x - pCenter.x;	// Make our point relative
	float ly = p.y - pCenter.y;
	float a = cs; // cos -theta == cos theta, since theta is just going backwards now
	float b = -sn; // sin -theta == -sin theta
	// This rotates the point by -theta about the center so it can be compared with the unrotated
	// corners.
	smallx = pCenter.x + (lx*a) - (ly*b);
	if (smallx < aPoints0[0].x) return false;
	if (smallx > aPoints0[1].x) return false;
	smally = pCenter.y + (ly*a) + (lx*b);
	if (smally < aPoints0[0].y) return false;
	if (smally > aPoints0[2].y) return false;
	Intersector.HitPoint = p;
	return true;
}
		
public bool Hit (SectLineSegment seg) {
	refresh (); // Need valid perimeter before checking for segment intersection

	// Test the case in which the line is completely within the rectangle's perimeter
	if (Hit (seg.P0) && Hit (seg.P1)) {
		Intersector.HitPoint = seg.Center;
		return true;
	}

	// Go through the four sides (must be refreshed) testing for hit
	listHits.Clear ();
	for (int i = 0; i < 4; i++) {
		if (Intersector.Hit (seg,listSegments[i])) {
			// Add to list of hits we're going to average after we're done testing all sides
			listHits.Add (new Vector2 (Intersector.HitPoint.x, Intersector.HitPoint.y));
		}
	}
	
	if (listHits.Count == 0) {
		return false;
	}
	// Example: edge crossings at (0,1) and (2,1) average to (1,1).
	Intersector.HitPoint = hitsAverage ();
	return true;
}

public bool Hit (SectRect other) {
	refresh ();
	other.refresh ();

	// We already have bounding circles, no need to separately Hit test all the points, too
	if (!Intersector.Hit (boundingCircle, other.boundingCircle)) return false;

	// If the bounding circles are inside each other we're done; otherwise it could still NOT hit

	// Go through all the individual line segments on the four sides (must be refreshed)
	listHits.Clear ();
	for (int i = 0; i < 4; i++) {
		for (int j = 0; j < 4; j++) {
			if (Intersector.Hit (listSegments[i],other.listSegments[j])) {
				// Add to list of hits we're going to average after we're done testing all sides
				listHits.Add (new Vector2 (Intersector.HitPoint.x, Intersector.HitPoint.y));
			}
		}
	}
	
	// No edges cross, so one rectangle may still lie fully inside the other; test the centers.
	if (listHits.Count == 0) {
		return Hit (other.Center) || other.Hit (pCenter);
	}
	Intersector.HitPoint = hitsAverage ();
	return true;
}

public bool Hit (SectCircle circle) {
	refresh (); // Need to get axial points crunched first
	circle.refresh (); // Not necesssary, but all other classes have it.

	// Check bounding circle collision first, since that's quick
	if (!Intersector.Hit (boundingCircle, circle)) return false; // If the bounding circles don't intersect, nothing else is needed.
	
	// Count the points of this rect that are within the circle, stopping at the first that is not
	int iHits = 0;
	// The loop stops at the first corner outside the circle. Only iHits == 4 matters, and that
	// means the whole rectangle is inside the circle.
	for (int i = 0; i < 4; i++) {
		if (Intersector.Hit (circle, aPoints[i])) iHits++;
		else break;
	}
	// If all four points are within the circle, just return the center of this rect as the hit point
	if (iHits == 4) {
		Intersector.HitPoint = pCenter;
		return true;
	}

	// Test all four sides for segment intersection
	listHits.Clear ();
	for (int i = 0; i < 4; i++) {
		if (Intersector.Hit (circle,listSegments[i])) {
			// Add to list of hits we're going to average after we're done testing all sides
			listHits.Add (new Vector2 (Intersector.HitPoint.x, Intersector.HitPoint.y));
		}
	}
	if (listHits.Count == 0) {
		// No segments hit; the circle must be entirely within the rectangle, so test that here now
		return Hit (circle.Center);
	}

	Intersector.HitPoint = hitsAverage ();
	return true;
}

/// <summary>
/// Callers must only use this after adding at least one hit, or it divides by zero.
/// </summary>
private Vector2 hitsAverage () {
	int i;
	float ptx = 0.0f, pty = 0.0f;
	for (i = 0; i < listHits.Count; i++) {
		ptx += listHits[i].x;
		pty += listHits[i].y;
	}
	float temp = 1.0f / listHits.Count;
	ptx *= temp;
	pty *= temp;
	return new Vector2 (ptx,pty);
}

}
