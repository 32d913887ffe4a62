/*
 * Fades the alpha of every SpriteRenderer and CanvasGroup under this object from a start value to
 * alphaTarget. The fade runs over duration seconds of real time, shaped by interpMode, and then
 * the component removes itself. Awake gathers the targets, adds a BlingInteractable to each
 * CanvasGroup's object and applies the start alpha at once. Renderers that reach zero are disabled
 * together with their Collider2D, and they are re-enabled when alpha rises. Objects carrying a
 * different BlingFader are left to that fader.
 */
using UnityEngine;

public class BlingFader : MonoBehaviour {
public float timeStart;
public float duration;
public InterpMode interpMode;
public float alphaTarget = 1.0f;
/// <summary>
/// A negative value, which is the default, means the start alpha is read from the first renderer,
/// or from the first CanvasGroup when there are no renderers.
/// </summary>
public float alphaStart0 = -1.0f;

private float alphaStart;

private SpriteRenderer[] srs;
private CanvasGroup[] cgs;

private bool bDead;

	// Use this for initialization
	private void Awake() {
		srs = GetComponentsInChildren<SpriteRenderer>();
		cgs = GetComponentsInChildren<CanvasGroup>();
		if (cgs != null) {
			for (int i=0; i<cgs.Length; i++) {
				BlingInteractable bi = cgs[i].gameObject.GetComponent<BlingInteractable>();
				if (bi == null) {
					cgs[i].gameObject.AddComponent<BlingInteractable>();
				}
			}
		}
		
		bool bProceed = false;
		if (srs != null) {
			if (srs.Length > 0) {
				bProceed = true;
			}
		}
		// With nothing to fade, Awake returns before reading or applying a start alpha.
		if (!bProceed) {
			if (cgs == null) {
				return;
			}
			if (cgs.Length <= 0) {
				return;
			}
			
			bProceed = true;
		}
		
		if (alphaStart0 >= 0.0f) {
			alphaStart = alphaStart0;
		}
		else {
			if (srs != null && srs.Length > 0) {
				alphaStart = srs[0].color.a;
			}
			else {
				alphaStart = cgs[0].alpha;
			}
		}
		
		setAlpha(alphaStart);
	}
	
	private void Start () {
		
	}
	
	// Update is called once per frame
	private void Update () {
		if (bDead) {
			return;
		}
		
		float elapsed = Time.realtimeSinceStartup - timeStart;
		if (elapsed <= 0) {
			return;
		}
		
		if (elapsed >= duration) {
			setAlpha(alphaTarget);
			bDead = true;
			GameObject.DestroyObject(this);
			return;
		}
		
		float frac = Interpo.FracToMode(elapsed / duration, interpMode);
		
		// Example: start 1, target 0, frac 0.25 after the interpolation mode is applied gives
		// 0.75.
		float alp = ((1.0f - frac) * alphaStart) + (frac * alphaTarget);
		
		setAlpha(alp);
	}
	
	public void setAlpha(float alf) {
		if (srs == null) {
			return;
		}
		
		if (srs != null) {
			for (int i=0; i<srs.Length; i++) {
				if (srs[i] == null) {
					continue;
				}
				
				// A child with its own BlingFader owns its alpha, so nested fades do not overwrite
				// each other; this object's own fader is the match that gets through.
				BlingFader bf = srs[i].gameObject.GetComponent<BlingFader>();
				if (bf != null && bf != this) {
					continue;
				}
				
				if (srs[i].enabled) {
					Color col = srs[i].color;
					col.a = alf;
					srs[i].color = col;
					
					// At zero alpha the renderer and its collider are switched off, so an
					// invisible sprite also stops taking part in 2D physics. A disabled renderer
					// is turned back on and recoloured only once alf is above zero.
					if (alf <= 0) {
						enableSpriteRenderer(srs[i], false);
					}
				}
				else {
					if (alf > 0) {
						enableSpriteRenderer(srs[i], true);
						
						Color col = srs[i].color;
						col.a = alf;
						srs[i].color = col;
					}
				}
				
			}
		}
		if (cgs != null) {
			for (int i=0; i<cgs.Length; i++) {
				if (cgs[i] == null) {
					continue;
				}
				
				BlingFader bf = cgs[i].gameObject.GetComponent<BlingFader>();
				if (bf != null && bf != this) {
					continue;
				}
				
				// CanvasGroups only receive the alpha; interactivity is left to the
				// BlingInteractable added in Awake.
				cgs[i].alpha = alf;	
			}
		}
	}	
	
	/// <summary>
	/// Reports only the first renderer's alpha, otherwise the first CanvasGroup's alpha, otherwise
	/// 0.
	/// </summary>
	public float alpha() {
		if (srs != null && srs.Length > 0) {
			return srs[0].color.a;
		}
		if (cgs != null && cgs.Length > 0)
		{
			return cgs[0].alpha;
		}
		
		return 0.0f;
	}
	
	private void enableSpriteRenderer(SpriteRenderer sr, bool bEnable) {
		if (sr == null) {
			return;
		}
		
		Collider2D colTemp = sr.gameObject.GetComponent<Collider2D>();
		if (colTemp != null) {
			colTemp.enabled = bEnable;
		}
		
		// A BlingRenderControl keeps the renderer's enabled state untouched, but the collider
		// above has already been toggled.
		if (sr.gameObject.GetComponent<BlingRenderControl>() != null) {
			return;
		}
		sr.enabled = bEnable;
		
	}
}
