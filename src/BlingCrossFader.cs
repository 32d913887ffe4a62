/*
 * Cross-fades a sprite between two frames of a named SpriteAnimation. The host renderer shows the
 * "to" frame, and a child renderer created in Start shows the "from" frame. Update then shifts
 * alpha from the child to the host until the host is fully opaque. Timing uses real time from
 * timeStart, so time scale does not affect it. When duration has passed, the child object and this
 * component are destroyed.
 */
using UnityEngine;

public class BlingCrossFader : MonoBehaviour {
public string AnimName = string.Empty;
public int AnimFrameFrom;
public int AnimFrameTo = 1;
public float timeStart;
public float duration;

private float alphaStart;

private SpriteRenderer sr0;

private GameObject go1;
private SpriteRenderer sr1;

private SpriteAnimation anim;

private bool bDead;

	private void Awake() {
	}

	// Use this for initialization
	private void Start () {
		sr0 = GetComponent<SpriteRenderer>();
		if (sr0 == null) {
			Debug.Log("No SpriteRenderer found to use in BlingCrossFader on " + gameObject.name);
			bDead = true;
			GameObject.DestroyObject(this);
			return;
		}
		
		anim = BlingMaster.GetAnim(AnimName);
		if (anim == null) {
			Debug.Log("SpriteAnimation " + AnimName + " not found for use in BlingCrossFader on " + gameObject.name);
			bDead = true;
			GameObject.DestroyObject(this);
			return;
		}
		
		if (anim.frames.Length <= AnimFrameFrom || anim.frames.Length <= AnimFrameTo) {
			Debug.Log("SpriteAnimation " + AnimName + " frame count exceeded for BlingCrossFader on " + gameObject.name);
			bDead = true;
			GameObject.DestroyObject(this);
			return;
		}
		
		sr0.sprite = anim.frames[AnimFrameTo];
		// alphaStart is the complement of the host's current alpha, so a fully opaque host starts
		// at 0, hidden behind the fully opaque child. Example: host alpha 0.25 gives alphaStart
		// 0.75.
		alphaStart = 1.0f - sr0.color.a;
		
		go1 = new GameObject(gameObject.name + "CrossFade");
		sr1 = go1.AddComponent<SpriteRenderer>();

		go1.transform.SetParent(transform);
		go1.transform.localPosition = Vector3.zero;
		go1.transform.localEulerAngles = Vector3.zero;
		go1.transform.localScale = Vector3.one;
		go1.layer = gameObject.layer;
		
		sr1.sortingLayerID = sr0.sortingLayerID;
		sr1.sortingOrder = sr0.sortingOrder;
		// The child copies the host's sorting layer, order and colour, so the two draw as one
		// sprite.
		sr1.color = sr0.color;

		sr1.sprite = anim.frames[AnimFrameFrom];

		setAlpha(alphaStart);
		
	}
	
	// Update is called once per frame
	private void Update () {
		if (bDead) {
			return;
		}
		
		float elapsed = Time.realtimeSinceStartup - timeStart;
		// A timeStart in the future holds the starting blend until that moment.
		if (elapsed <= 0) {
			return;
		}
		
		if (elapsed >= duration) {
			setAlpha(1.0f);
			bDead = true;
			sr1.sprite = null;
			GameObject.DestroyObject(go1);
			GameObject.DestroyObject(this);
			return;
		}
		
		float frac = elapsed / duration;
		
		// Example: alphaStart 0 and frac 0.25 give the host 0.25 and the child 0.75. FracToMode is
		// applied to this blended alpha, not to frac.
		float alpRaw = ((1.0f - frac) * alphaStart) + (frac * 1.0f);
		
		float alp = Interpo.FracToMode(alpRaw, InterpMode.LINEAR);
		
		setAlpha(alp);
	}

	/// <summary>
	/// The host gets alf and the child gets 1 - alf, so their alphas always sum to one.
	/// </summary>
	public void setAlpha(float alf) {
		if (sr0 == null) {
			return;
		}
		
		Color col = sr0.color;
		col.a = alf;
		sr0.color = col;
		
		Color col1 = sr1.color;
		col1.a = 1.0f - alf;
		sr1.color = col1;
	}
	
	public float alpha() {
		if (sr0 == null) {
			return 0.0f;
		}
		
		return sr0.color.a;
	}
}
