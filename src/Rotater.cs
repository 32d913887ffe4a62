using UnityEngine;

/// <summary>
/// Holds one Euler angle in degrees on a chosen local axis, z by default. It can spin at
/// ConstantRotation degrees per second or ease to a target angle.
/// </summary>
public class Rotater : MonoBehaviour {
	public float ConstantRotation;

	float rotation;
	int iAxis = -1;
	InterpInfo interpInfo;
	bool bSeeking;
	
	void Start () {
		// A setAxis call made before Start keeps its axis. Otherwise z is used.
		if (iAxis == -1) {
			setAxis("z");
		}
	}
	
	// Update is called once per frame
	void Update () {
		// While seeking, ConstantRotation is ignored.
		if (bSeeking) {
			float fTemp = rotation;
			bool bDone = interpInfo.update (out fTemp);
			set (fTemp);
			if (bDone) {
				bSeeking = false;
			}
		} else {
			if (ConstantRotation != 0.0f) {
				add(ConstantRotation*Time.deltaTime);
			}
		}
	}
	
	public bool turning () {
		return bSeeking;
	}
	
	public void setAxis (string strAxis) {
		if (string.IsNullOrEmpty (strAxis)) return;
		string str = strAxis.ToLower ();
		// rotation is reloaded from the transform so later changes start from the current pose.
		if (str == "x") {iAxis = 0; rotation = this.gameObject.transform.localEulerAngles.x; return;}
		if (str == "y") {iAxis = 1; rotation = this.gameObject.transform.localEulerAngles.y; return;}
		if (str == "z") {iAxis = 2; rotation = this.gameObject.transform.localEulerAngles.z; return;}
		Debug.Log ("Rotater setAxis does not recognize: " + strAxis);
	}

	public void set (float thetaDegrees) {
		rotation = thetaDegrees;
		setRefresh ();
	}
	
	public float getRadians () {return rotation * Mathf.Deg2Rad;}
	public float get () {return rotation;}
	
	private void setRefresh () {
		Vector3 v = transform.localEulerAngles;
		switch (iAxis) {
			case 0:
				v.x = rotation;
				break;
			case 1:
				v.y = rotation;
				break;
			case 2:
				v.z = rotation;
				break;
		}
		transform.localEulerAngles = v;
	}
	
	// Returns the new angle after adding, which is also saved internal as the current
	public float add (float dTheta) {
		// We can just accumulate the turn and clamp it between 0 and 360 degrees
		rotation += dTheta;
		while (rotation < 0.0f) rotation += 360.0f;
		while (rotation >= 360.0f) rotation -= 360.0f;
		setRefresh ();
		return rotation;
	}
	
	// Returns the target angle after adding, which is then turned to over the given duration
	public float add (float dTheta, float duration) {
		// Wrap the target between 0 and 360 degrees
		float val = rotation + dTheta;
		while (val < 0.0f) val += 360.0f;
		while (val >= 360.0f) val -= 360.0f;
		seek (val, duration);
		return val;
	}

	public float addAngles (float thetaStart, float thetaTurn) {
		float val = thetaStart + thetaTurn;
		while (val < 0.0f) val += 360.0f;
		while (val >= 360.0f) val -= 360.0f;
		return val;
	}
	
	// Returns a diff between two angles from -180 to 180 degrees
	public float diffAngles (float theta0, float theta1) {
		float val = theta1 - theta0;
		// Only one 360 correction is applied, so inputs must already lie in 0..360. Example: 350
		// to 10 gives +20, not -340.
		if (val > 180.0f) val -= 360.0f;
		else if (val < -180.0f) val += 360.0f;
		return val;
	}

	// thetaStart and thetaTurn can be outside 0 to 360 range. thetaCurrent is the current angle.
	// Will return the amount of angle from thetaCurrent to thetaStart+thetaTurn
	public float getAngleRemaining (float thetaStart, float thetaTurn, float thetaCurrent) {
		float result = addAngles (thetaStart, thetaTurn);
		return diffAngles (thetaCurrent, result);
	}
	
	public void seek (float theta, float duration) {
		// Takes the shortest way round. Example: from 350 to 10 the target becomes 370, a turn of
		// +20, and the resulting angle may lie outside 0..360.
		float modTheta = theta - rotation;
		if (modTheta > 180.0f) modTheta -= 360.0f;
		else if (modTheta < -180.0f) modTheta += 360.0f;
		if (interpInfo == null) interpInfo = new InterpInfo ();
		interpInfo.init (rotation, rotation+modTheta, duration);
		bSeeking = true;
	}
	
	public void seekSpeed (float theta, float degreesPerSecond) {
		float modTheta = theta - rotation;
		if (modTheta > 180.0f) modTheta -= 360.0f;
		else if (modTheta < -180.0f) modTheta += 360.0f;
		if (interpInfo == null) interpInfo = new InterpInfo ();
		// A non-positive speed is replaced by 1 degree per second to avoid dividing by zero.
		if (degreesPerSecond <= 0.0f) degreesPerSecond = 1.0f;
		float secDur = Mathf.Abs (modTheta) / degreesPerSecond;
		interpInfo.init (rotation, rotation+modTheta, secDur);
		bSeeking = true;
	}
	
	public float getInterpFrac () {
		if (!bSeeking) return 1.0f;
		return interpInfo.getInterpFrac ();
	}
}
