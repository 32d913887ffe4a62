/*
 * Keeps a CanvasGroup's interactable and blocksRaycasts flags in step with visibility. Each frame
 * it reads the alpha of the CanvasGroup on the nearest object, itself or an ancestor, that has a
 * Bling. Below AlphaMinToBeInteractable both flags are turned off, and they are restored once
 * alpha is back. When flags are turned off on an object with a BlingFader, the object is moved
 * under GameState.HiddenCanvasGroups and later returned to its old parent.
 */
using UnityEngine;

public class BlingInteractable : MonoBehaviour {
public float AlphaMinToBeInteractable = 0.01f;

/// <summary>
/// The User pair holds the settings wanted while visible. The other pair mirrors what this
/// component last wrote, so a mismatch in Update means other code changed the group, and that
/// change becomes the wanted setting.
/// </summary>
private bool bInteractableUser = false;
private bool bBlocksRaycastsUser = false;

private bool bInteractable = false;
private bool bBlocksRaycasts = false;

private CanvasGroup cg;

private Transform tParentOrig = null;

	void Awake() {
		cg = gameObject.GetComponent<CanvasGroup>();
		if (cg == null) {
			Debug.Log("BlingInteractable cannot function without an associated CanvasGroup");
			GameObject.DestroyObject(this);
			return;
		}
	}

	// Use this for initialization
	void Start () {
		bInteractableUser = cg.interactable;
		bBlocksRaycastsUser = cg.blocksRaycasts;
	}
	
	// Update is called once per frame
	void Update () {

		if (cg.interactable != bInteractable) {
			bInteractableUser = cg.interactable;
			bInteractable = cg.interactable;
		}
		if (cg.blocksRaycasts != bBlocksRaycasts) {
			bBlocksRaycastsUser = cg.blocksRaycasts;
			bBlocksRaycasts = cg.blocksRaycasts;
		}

		float alf = alphaHierarchy();
		if (alf >= AlphaMinToBeInteractable) {
			bool bChanged = false;
			if (bInteractableUser && !bInteractable) {
				bInteractable = true;
				cg.interactable = true;
				bChanged = true;
			}
			if (bBlocksRaycastsUser && !bBlocksRaycasts) {
				bBlocksRaycasts = true;
				cg.blocksRaycasts = true;
				bChanged = true;
			}
			
			if (bChanged) {
				reCanvas();
			}
		}
		else {
			bool bChanged = false;
			if (bInteractable) {
				bInteractable = false;
				cg.interactable = false;
				bChanged = true;
			}
			if (bBlocksRaycasts) {
				bBlocksRaycasts = false;
				cg.blocksRaycasts = false;
				bChanged = true;
			}
		
			if (bChanged) {
				unCanvas();
			}
		}
	}
	
	private void unCanvas() {
		
		BlingFader bf = gameObject.GetComponent<BlingFader>();
		if (bf != null) {
			tParentOrig = transform.parent;
			transform.SetParent(GameState.HiddenCanvasGroups.transform, false);
		}
	}
	
	private void reCanvas() {
		
		if (tParentOrig != null) {
			transform.SetParent(tParentOrig, false);
			tParentOrig = null;
		}
	}
	
	private float alphaHierarchy() {
		Bling bling;
		Transform txTemp = transform;
		while (txTemp != null) {
			bling = txTemp.gameObject.GetComponent<Bling>();
			if (bling != null) {
				break;
			}
			
			txTemp = txTemp.parent;
		}
		
		// If no Bling is found up the hierarchy, or it has no CanvasGroup, the alpha counts as 0
		// and the group stays non-interactive.
		if (txTemp == null) {
			return 0.0f;
		}
		
		CanvasGroup cg = txTemp.gameObject.GetComponent<CanvasGroup>();
		if (cg == null) {
			return 0.0f;
		}

		return cg.alpha;
	}
}
