using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stateless hit tests between circles, points, segments and rotated rects. Every test that returns
/// true writes its contact point to the shared static HitPoint, so read it right after the call.
/// </summary>
public class Intersector {
public Intersector (){ }

/// <summary>
/// Inclusive range test that accepts the bounds in either order, so callers need not sort a
/// segment's end y values.
/// </summary>
private static bool HitRange (float pTest, float r0, float r1) {
	if (r0 > r1) {
		float rTemp = r0; r0 = r1; r1 = rTemp;
	}
	return (pTest >= r0 && pTest <= r1);
}

/// <summary>
/// refresh runs first because it sorts each segment so P0.x &lt;= P1.x and computes Slope,
/// YIntercept and Angle. The x range checks below depend on that order.
/// </summary>
public static bool Hit (SectLineSegment seg0, SectLineSegment seg1) {
	seg0.refresh ();
	seg1.refresh ();
	// refresh sets Angle to exactly PI/2 only for zero-width segments, so this exact compare is
	// dependable. Slope is float.MaxValue there and cannot be used.
	if (seg0.Angle == Mathf.PI/2.0f) {
		if (seg1.Angle == Mathf.PI/2.0f) {
			// Both line segments are vertical so we're checking a 1d line segment
			if (seg0.P0.x != seg1.P0.x) return false; // Verticals at different x never meet
			List<float> list = new List<float>();
			if (HitRange (seg0.P0.y, seg1.P0.y, seg1.P1.y)) list.Add (seg0.P0.y);
			if (HitRange (seg0.P1.y, seg1.P0.y, seg1.P1.y)) list.Add (seg0.P1.y);
			if (HitRange (seg1.P0.y, seg0.P0.y, seg0.P1.y)) list.Add (seg1.P0.y);
			if (HitRange (seg1.P1.y, seg0.P0.y, seg0.P1.y)) list.Add (seg1.P1.y);
			if (list.Count == 0) return false;
			// The hit point is the mean of the overlapping end y values. For example, y spans 0..4
			// and 2..6 give the list 2, 4 and a hit at y = 3.
			float yMed = 0.0f; for (int i = 0; i < list.Count; i++) yMed += list[i];
			yMed /= list.Count;
			HitPoint = new Vector2 (seg0.P0.x, yMed);
			return true;
		} else {
			// First line segment is vertical so find the x of that vertical
			float xVert = seg0.P0.x;
			if ((xVert < seg1.P0.x) || (xVert > seg1.P1.x)) return false; // Vertical not within seg1's x range
			float dx = xVert - seg1.P0.x;
			float dy = seg1.Slope * dx;
			float yHit = seg1.P0.y + dy;
			if (yHit < Mathf.Min (seg0.P0.y, seg0.P1.y)) return false; // yHit is too low for this segment
			if (yHit > Mathf.Max (seg0.P0.y, seg0.P1.y)) return false; // yHit is too high for this segment
			HitPoint = new Vector2 (seg0.P0.x, yHit);
			return true;
		}
	}
	if (seg1.Angle == Mathf.PI/2.0f) {
		// Second line segment is vertical so find the x of that vertical
		float xVert = seg1.P0.x;
		if ((xVert < seg0.P0.x) || (xVert > seg0.P1.x)) return false; // Vertical not within seg0's x range
		float dx = xVert - seg0.P0.x;
		float dy = seg0.Slope * dx;
		float yHit = seg0.P0.y + dy;
		if (yHit < Mathf.Min (seg1.P0.y, seg1.P1.y)) return false; // yHit is too low for this segment
		if (yHit > Mathf.Max (seg1.P0.y, seg1.P1.y)) return false; // yHit is too high for this segment
		HitPoint = new Vector2 (seg1.P0.x, yHit);
		return true;
	}
	
	float mDiff = seg0.Slope - seg1.Slope;
	float bDiff = seg0.YIntercept - seg1.YIntercept;
	
	// Equal slopes mean parallel lines. Only a shared y-intercept can overlap, and then HitPoint
	// is left as it was.
	if (mDiff == 0.0f) {
		if (bDiff != 0.0f) return false;
		// The y-ints are the same so we have some kind of range overlapping, but we don't bother checking carefully
		//  because we are just going to treat the first solid intersection as good
		if (seg1.P1.x < seg0.P0.x) return false; // seg0 entirely to the right of seg1
		if (seg0.P1.x < seg1.P0.x) return false; // seg0 entirely to the left of seg1
		return true;
	}
	
	// Find the x of the intersection of the two lines:
	//  m0x - m1x = -intToInt => x = -intToInt/(m0-m1)
	float xHit = -bDiff/mDiff;
	
	// xHit must lie inside both segments' x spans, which are sorted low to high by refresh.
	if (xHit < seg0.P0.x) return false;
	if (xHit > seg0.P1.x) return false;
	if (xHit < seg1.P0.x) return false;
	if (xHit > seg1.P1.x) return false;
	float yCross = (seg0.Slope * xHit) + seg0.YIntercept;
	HitPoint = new Vector2 (xHit, yCross);

	return true;
}

/// <summary>
/// Shared output of the last successful Hit. It is not cleared on a miss, so it keeps the old
/// value.
/// </summary>
public static Vector2 HitPoint = Vector2.zero;

public static bool Hit (SectCircle circle, Vector2 p) {
	// To test hit, get distance between the center of shape and hit position; if less than the radius it's a hit
	float dx = circle.Center.x - p.x;
	float dy = circle.Center.y - p.y;
	// Compares squared distances to avoid a square root. A point exactly on the edge counts as a
	// hit.
	bool bHit = ((dx*dx + dy*dy) <= (circle.Radius*circle.Radius));
	if (bHit) HitPoint = p;
	return bHit;
}

public static bool Hit (SectCircle c0, SectCircle c1) {
	// To test hit, get distance between the centers; if greater than the sum of the radii it's a miss
	float dxc = c1.Center.x - c0.Center.x;
	float dyc = c1.Center.y - c0.Center.y;
	float rSum = c1.Radius + c0.Radius;
	float d2 = dxc*dxc + dyc*dyc;
	float r2 = rSum*rSum;
	bool bHit = (d2 <= r2);
	if (bHit) {
		// Scale the direction from c0 toward c1 by the ratio of the center distance to the radius sum
		//  and add it to the center of c0.
		if (r2 == 0.0f) {
			// Avoid dividing by zero
			HitPoint = c0.Center;
			return true;
		}
		// With d <= rSum, fMul = d/rSum lies in 0..1. Example: d = 3 and rSum = 5 place the point
		// 3/5 of the way along the 3-unit center vector from c0.
		float fMul = Mathf.Sqrt(d2/r2);
		float xLoc = c0.Center.x + (fMul*dxc);
		float yLoc = c0.Center.y + (fMul*dyc);
		HitPoint = new Vector2 (xLoc, yLoc);
	}
	return bHit;
}

public static bool Hit (SectCircle circle, SectLineSegment line) {
	line.refresh ();
	// Zero-length segment. It is tested as a point because its Angle would not be meaningful.
	if (line.P0 == line.P1) {
		// Degenerate line is just a point; test for hitting a point
		return Hit (circle, line.P0);
	}
	// Temp vars to calc shifted points
	float lx0, ly0;
	// Rotate by the negative line angle to bring the line onto the horizontal in rotate-space
	float theta = -line.Angle;
	float ct = Mathf.Cos (theta);
	float st = Mathf.Sin (theta);
	
	// Rotate the far end of the line and the circle center about line.P0.
	// p0 is the rotated line end, p1 is the rotated circle center.
	Vector2 p0, p1;
	lx0 = line.P1.x - line.P0.x; // p0 corresponds to the distance along the line p0..p1
	ly0 = line.P1.y - line.P0.y;
	p0.x = line.P0.x + lx0*ct - ly0*st;
	p0.y = line.P0.y + ly0*ct + lx0*st;
	lx0 = circle.Center.x - line.P0.x;
	ly0 = circle.Center.y - line.P0.y;
	p1.x = line.P0.x + lx0*ct - ly0*st; // p1.x is the projection of the circle center onto the line
	p1.y = line.P0.y + ly0*ct + lx0*st;
	
	// Does the circle center project beyond either end of the line?
	if (p0.x <= p1.x) return Hit (circle, line.P1);			// Beyond the end, test the end point
	if (line.P0.x >= p1.x) return Hit (circle, line.P0);	// Before the start, test the start point
	
	// The closest point lies on the line; its fraction along the line is the projected
	//  distance of the circle center divided by the length of the line.
	float fInter = (p1.x - line.P0.x) / (p0.x - line.P0.x);
	lx0 = line.P1.x - line.P0.x;
	ly0 = line.P1.y - line.P0.y;
	float hitx = line.P0.x + (fInter * lx0);
	float hity = line.P0.y + (fInter * ly0);
	Vector2 hitPt = new Vector2 (hitx, hity);
	return Hit (circle, hitPt);
}

public static bool Hit (SectRect rect, Vector2 p) {
	return rect.Hit (p);
}
	
public static bool Hit (SectRect rect, SectLineSegment seg) {
	return rect.Hit (seg);
}

public static bool Hit (SectRect rect, SectCircle circle) {
	return rect.Hit (circle);
}
	
public static bool Hit (SectRect rect1, SectRect rect2) {
	return rect1.Hit (rect2);
}

}
