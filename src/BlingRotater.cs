/*
 * Rotates this object about local z, either at a constant speed or by easing toward an angle set
 * with seek or seekSpeed through an InterpInfo. The angle lives in its own field, seeded from the
 * transform in Awake and written back on each change. The component destroys itself when the
 * InterpInfo reports completion, and a constant spin never ends it.
 */
using UnityEngine;

public class BlingRotater : MonoBehaviour {
public InterpMode interpMode;
public float rotationTarget = 1;

private float rotation;
private bool bDead;

private InterpInfo interpInfo = null;

private float speed = 0; // degreesPerSecond
	// Use this for initialization
	void Awake () {
		rotation = transform.localEulerAngles.z;
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (bDead) {
			return;
		}

		
		bool bDone = false;
		if (speed != 0) {
			float deg = speed * Time.deltaTime;
			add(deg);
		}
		else {
			float rot = rotation;
			// With zero speed, seek or seekSpeed must have created interpInfo before the first
			// Update.
			bDone = interpInfo.update(out rot);
			set(rot);
		}
		
		if (bDone) {
		
			bDead = true;
			
			GameObject.DestroyObject(this);
		}
	}
	
	public void set(float thetaDegrees) {
		rotation = thetaDegrees;
		setRefresh();
	}

	public float getRadians() {
		return rotation * Mathf.Deg2Rad;
	}
	
	public float get() {
		return rotation;
	}
	
	private void setRefresh() {
		Vector3 v = transform.localEulerAngles;
		v.z = rotation;
		transform.localEulerAngles = v;
	}
	
	public void add(float dTheta) {
		rotation += dTheta;
		// keep 0 <= rotation < 360
		while (rotation < 0) {
			rotation += 360.0f;
		}
		while (rotation >= 360) {
			rotation -= 360.0f;
		}
		
		setRefresh();
	}

	public void setConstantSpeed(float omega) {
		speed = omega;
	}
	
	public void seek(float theta, float duration) {
		// Example: at 350 seeking 10, dif is -340 and becomes +20, so the target passed on is 370,
		// which set stores without wrapping.
		float dif = theta - rotation;
		// only move as little as possible; -179 ~ +180
		if (dif > 180) {
			dif -= 360;
		}
		else if (dif < -180) {
			dif += 360;
		}
		
		if (interpInfo == null) {
			interpInfo = new InterpInfo();
		}
		interpInfo.init(rotation, rotation + dif, duration, interpMode);
	}
	
	public void seekSpeed(float theta, float degreesPerSecond) {
		float dif = theta - rotation;
		// only move as little as possible; -179 ~ +180
		if (dif > 180) {
			dif -= 360;
		}
		else if (dif < -180) {
			dif += 360;
		}
		
		if (interpInfo == null) {
			interpInfo = new InterpInfo();
		}

		// A non-positive speed becomes 1 degree per second. Example: a 90 degree turn at 30 per
		// second lasts 3 seconds.
		if (degreesPerSecond <= 0) {
			degreesPerSecond = 1;
		}
		float duration = Mathf.Abs(dif) / degreesPerSecond;
		interpInfo.init(rotation, rotation + dif, duration, interpMode);
	}
	
	public float getInterpFrac() {
		return interpInfo.getInterpFrac();
	}
}
