/*
 * Moves this object's local position from wherever it is on the first Update toward posTarget over
 * duration seconds of real time, shaped by interpMode, then removes itself. An axis with a
 * non-zero velocty instead drifts by that many units per second using the frame delta. At the end
 * such an axis keeps its drifted value instead of snapping to the target; z is never changed.
 */
using UnityEngine;

public class BlingMover : MonoBehaviour {
public Vector2 posTarget = Vector2.zero;
public float timeStart;
public float duration;
public InterpMode interpMode;

public Vector2 velocty = Vector2.zero;

private Vector2 posStart = Vector2.zero;

private bool bDead;

private bool bGetPos = false;

	private void Awake() {
	}

	// Use this for initialization
	private void Start() {
		bGetPos = true;
	}
	
	// Update is called once per frame
	private void Update () {
		if (bDead) {
			return;
		}
		
		// The start is captured on the first Update, even while still waiting for timeStart, so
		// moves made after Start are included.
		if (bGetPos) {
			bGetPos = false;
			posStart = transform.localPosition;
		}

		float elapsed = Time.realtimeSinceStartup - timeStart;
		if (elapsed <= 0) {
			return;
		}

		float xf, yf;
		
		if (elapsed >= duration) {
			xf = posTarget.x;
			if (velocty.x != 0) {
				xf = transform.localPosition.x;
			}
			
			yf = posTarget.y;
			if (velocty.y != 0) {
				yf = transform.localPosition.y;
			}

			transform.localPosition = new Vector3(xf, yf, transform.localPosition.z);
			
			bDead = true;
			
			GameObject.DestroyObject(this);
			
			return;
		}
		
		float frac = elapsed / duration;
		
		float fracInterp = Interpo.FracToMode(frac, interpMode);
		
		if (velocty.x == 0) {
			xf = ((1.0f - fracInterp) * posStart.x) + (fracInterp * posTarget.x);
		}
		else {
			xf = transform.localPosition.x;
			xf += velocty.x * Time.deltaTime;
		}
		
		if (velocty.y == 0) {
			yf = ((1.0f - fracInterp) * posStart.y) + (fracInterp * posTarget.y);
		}
		else {
			yf = transform.localPosition.y;
			yf += velocty.y * Time.deltaTime;
		}

		transform.localPosition = new Vector3(xf, yf, transform.localPosition.z);
	}
}
