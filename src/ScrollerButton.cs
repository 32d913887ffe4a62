/*
 * Accepts a press as a tap only if it is released soon enough and close enough to where it went
 * down, so a press that turns into a drag is dropped. tapDownOn records the start time and pointer
 * position, and Update checks both limits each frame while the press lasts. On the first breach it
 * runs tapUpOff once and marks the tap failed, so the later release does nothing. tapUpOn checks
 * the limits again before it plays the tap sound and blings and sends the callback.
 */
using UnityEngine;

public class ScrollerButton : SimpleButton {

public float TapTimeLimit = 0.5f;
public float TapMoveLimit = 30.0f;

protected bool bTapping;
protected bool bTapFailed;
protected float tapTime;
protected Vector2 tapPos;

public string downBling;
public string upBling;

// True if within limit
protected bool withinMoveLimit (Vector2 tapPos1, Vector2 tapPos2) {
	Vector2 diff = tapPos2 - tapPos1;
	// Can't use Vector2.magnitude because we should test in local space not world space
	Vector2 localPos = transform.InverseTransformPoint (diff); // Vector2 to Vector3 conversion is automatic so we don't need those casts
	// Subtracting the transformed origin cancels the transform's position and leaves the move in
	// local units; with a local scale of 2, a 40-unit world move counts as 20 and passes the
	// default limit of 30.
	Vector2 localPosOrigin = transform.InverseTransformPoint (Vector2.zero); // The local 0,0,0 position
	float newdx = localPos.x - localPosOrigin.x;
	float newdy = localPos.y - localPosOrigin.y;
	return (newdx*newdx + newdy*newdy) <= (TapMoveLimit*TapMoveLimit); // test squared length to avoid a sqrt
}

protected bool acceptTap () {
	float dt = Time.realtimeSinceStartup - tapTime;
	if (dt > TapTimeLimit) {
		// Too much delay between up and down
		return false;
	}
	Vector2 p = TapService2D.PointerPosition ();
	return withinMoveLimit (tapPos, p);
}

public override void Update () {
	if (bTapping) {
		if (bTapFailed) return;
		// tapUpOff runs before bTapFailed is set because it returns early once the flag is true;
		// this order lets it clear the glow and play the up bling once.
		if (!acceptTap ()) {
			tapUpOff ();
			bTapFailed = true;
		}
		return;
	}
}

public override void tapDownOn () {
	if (bDisabled) return;
	if (srGlow != null) srGlow.enabled = true;
	if (downBling.Length > 1) BlingMaster.PlayBling (downBling, this.gameObject);
	bTapping = true;
	tapTime = Time.realtimeSinceStartup;
	tapPos = TapService2D.PointerPosition ();
	bTapFailed = false;
}

public override void tapUpOn () {
	bTapping = false;
	if (bTapFailed) return;
	if (bDisabled) return;
	if (srGlow != null) srGlow.enabled = false;
	if (upBling.Length > 1) BlingMaster.PlayBling (upBling, this.gameObject);
	if (!acceptTap ()) return;
	if (!string.IsNullOrEmpty (TapSound)) SoundService.Play (TapSound);
	if (CallbackObject != null) {
		if (!string.IsNullOrEmpty (PlayBling)) {
			bool b = BlingMaster.PlayBling (PlayBling, CallbackObject);
			if (!b) {
				BlingMaster.PlayBling (PlayBling);
			}
		}
		if (CallbackFunction != null) {
			// An empty message sends no argument, the word gameobject in any case sends this
			// button's object, and any other text is sent as the string.
			if (string.IsNullOrEmpty (CallbackMessage)) {
				CallbackObject.SendMessage (CallbackFunction, SendMessageOptions.DontRequireReceiver);
			} else if (CallbackMessage.ToLower () == "gameobject") {
				CallbackObject.SendMessage (CallbackFunction, this.gameObject, SendMessageOptions.DontRequireReceiver);
			} else {
				CallbackObject.SendMessage (CallbackFunction, CallbackMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	} else {
		// Play the play bling on ourselves (no callback object)
		if (!string.IsNullOrEmpty (PlayBling)) {
			bool b = BlingMaster.PlayBling (PlayBling, this.gameObject);
			if (!b) {
				BlingMaster.PlayBling (PlayBling);
			}
		}
	}
}

public override void tapUpOff () {
	bTapping = false;
	if (bTapFailed) return;
	if (bDisabled) return;
	if (srGlow != null) srGlow.enabled = false;
	if (upBling.Length > 1) BlingMaster.PlayBling (upBling, this.gameObject);
	if (!acceptTap ()) return;
}
}
