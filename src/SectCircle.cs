using UnityEngine;

/// <summary>
/// Circle shape for Intersector and SectRect. It has no cached state.
/// </summary>
public class SectCircle {
private float r;
private Vector2 p0 = Vector2.zero;

public SectCircle (){}

public SectCircle (Vector2 center, float radius){
	p0 = center;
	r = radius;
}

public Vector2 Center {
	get {return p0;}
	set {p0 = value;}
}

public float Radius {
	get {return r;}
	set {r = value;}
}

public void refresh () {} // Necessary for Intersector to treat SectCircle like the others
}
