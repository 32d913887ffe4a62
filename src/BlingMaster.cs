/*
 * Registry that finds Bling and SpriteAnimation components by ID or AnimName and forwards play,
 * stop and destroy requests to them. Awake stores itself in a static instance and collects these
 * components under its own object and under each AwakeReadGameObjects entry; addDynamic adds more
 * later. Every lookup first drops destroyed entries, then scans in registration order and acts on
 * the first match, optionally also requiring a given GameObject. Most static wrappers return false
 * without an instance, while GetBling, both GetAnim overloads and ShowDebugOutput call through it
 * directly, so they need Awake to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlingMaster : MonoBehaviour {
    /// <summary>
    /// Set in each Awake, so a later BlingMaster replaces an earlier one for all static calls.
    /// </summary>
    private static BlingMaster instance = null;
	public bool DebugOutput = false;
	
	/// <summary>
	/// Each root is scanned with its children once in Awake; null entries are skipped.
	/// </summary>
	public GameObject [] AwakeReadGameObjects;
	
	/// <summary>
	/// Destroyed Unity components compare equal to null, which is what cleanBlings and cleanAnims
	/// use to prune these lists.
	/// </summary>
	List<Bling> listBlings = new List<Bling>();
	
	List<SpriteAnimation> listAnims = new List<SpriteAnimation>();

	public static void Report() {
		if (instance == null) {
			return;
		}
		
		instance.report();
	}

	public static bool PlayBling(string strBlingID) {
		if (instance == null) {
			return false;
		}
		
		return instance.playBling(strBlingID);
	}
	
	public static bool PlayBling(string strBlingID, GameObject go) {
		if (instance == null) {
			return false;
		}
		
		return instance.playBling(strBlingID, go);
	}

	public static bool StopBling(string strBlingID) {
		if (instance == null) {
			return false;
		}
		
		return instance.stopBling(strBlingID);
	}
	
	public static bool DestroyBling(string strBlingID) {
		if (instance == null) {
			return false;
		}
		
		return instance.destroyBling(strBlingID, false);
	}
	
	public static bool DestroyBlingGameObject(string strBlingID) {
		if (instance == null) {
			return false;
		}
		
		return instance.destroyBling(strBlingID, true);
	}
	
	public static bool StopBling(string strBlingID, GameObject go) {
		if (instance == null) {
			return false;
		}
		
		return instance.stopBling(strBlingID, go);
	}
	
	/// <summary>
	/// Unlike the other wrappers, this does not check for a missing instance first.
	/// </summary>
	public static Bling GetBling(string strBlingID) {
		return instance.getBling(strBlingID);
	}
	
	public static bool AddDynamic(GameObject go) {
		if (instance == null) {
			return false;
		}
		
		return instance.addDynamic(go);
	}

	public static bool PlayAnim(string strAnimName) {
		if (instance == null) {
			return false;
		}
		
		return instance.playAnim(strAnimName);
	}

	public static bool PlayAnim(string strAnimName, GameObject go) {
		if (instance == null) {
			return false;
		}
		
		return instance.playAnim(strAnimName, go);
	}
	
	public static bool PlayAnim(string strAnimName, int iStartFrame) {
		if (instance == null) {
			return false;
		}
		
		return instance.playAnim(strAnimName, iStartFrame);
	}
	
	public static bool StopAnim(string strAnimName) {
		if (instance == null) {
			return false;
		}
		
		return instance.stopAnim(strAnimName);
	}
	
	public static bool StopAnim(string strAnimName, int iFrameShow) {
		if (instance == null) {
			return false;
		}
		
		return instance.stopAnim(strAnimName, iFrameShow);
	}

	public static SpriteAnimation GetAnim(string strAnimName) {
		return instance.getAnim(strAnimName);
	}
	
	public static SpriteAnimation GetAnim(string strAnimName, GameObject go) {
		return instance.getAnim(strAnimName, go);
	}
	
	public static bool ShowDebugOutput {
		get {
			return instance.DebugOutput;
		}
	}
	
	// Use this for initialization
	void Awake () {
		instance = this;
		// Its own object is scanned before the extra roots, so its components come first in the
		// lists and win when IDs are shared.
		pullGameObject(gameObject);
		
		if (AwakeReadGameObjects != null) {
			for (int i=0; i<AwakeReadGameObjects.Length; i++) {
				pullGameObject(AwakeReadGameObjects[i]);
			}
		}
	}
	
	/// <summary>
	/// Duplicates are refused, so rescanning an object adds nothing and is not counted as new.
	/// </summary>
	private bool addBling(Bling bling) {
		if (listBlings.Contains(bling)) {
			return false;
		}
		listBlings.Add(bling);
		return true;
	}
	
	private bool addAnim(SpriteAnimation anim) {
		if (listAnims.Contains(anim)) {
			return false;
		}
		listAnims.Add(anim);
		return true;
	}
	
	/// <summary>
	/// Returns how many components were new, counting Blings and animations together. Example: a
	/// root with two Blings already listed and one unseen SpriteAnimation returns 1.
	/// </summary>
	private int pullGameObject(GameObject go) {
		if (go == null) {
			return 0;
		}
		
		int iCountNew = 0;
		
		Bling [] blings = go.GetComponentsInChildren<Bling>();
		if (blings != null) {
			for (int i=0; i<blings.Length; i++) {
				if (addBling(blings[i])) {
					iCountNew++;
				}
			}
		}
		
		SpriteAnimation [] anims = go.GetComponentsInChildren<SpriteAnimation>();
		if (anims != null) {
			for (int i=0; i<anims.Length; i++) {
				if (addAnim(anims[i])) {
					iCountNew++;
				}
			}
		}
		
		return iCountNew;
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// False covers a null go as well as an object whose components were all registered before.
	/// </summary>
	public bool addDynamic(GameObject go) {
		
		int iCountNew = pullGameObject(go);
		
		return (iCountNew > 0);
	}
	
	private void cleanBlings() {
		// Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
		for (int i=listBlings.Count - 1; i>=0; i--) {
			if (listBlings[i] == null) {
				listBlings.RemoveAt(i);
			}
			else {
			}
		}
	}
	
	/// <summary>
	/// Prunes first so the count and the logged IDs cover only live Blings.
	/// </summary>
	public void report() {
		cleanBlings();
		
		Debug.Log("Total Blings: " + listBlings.Count);
		for (int i=0; i<listBlings.Count; i++) {
			Debug.Log(listBlings[i].ID);
		}
		
	}
	
	/// <summary>
	/// Plays the first Bling with this ID in registration order and returns what its play reports.
	/// Later Blings with the same ID are never reached through the ID-only overloads.
	/// </summary>
	public bool playBling(string strBlingID) {

		if (string.IsNullOrEmpty(strBlingID)) {
			Debug.Log("Empty string sent to BlingMaster.PlayBling");
			return false;
		}

		cleanBlings();
		
		for (int i=0; i<listBlings.Count; i++) {
			if (listBlings[i].ID == strBlingID) {
				return listBlings[i].play();
			}
		}
		
		// Unlike the other lookups, a miss here returns false without logging.
		return false;
	}
	
	/// <summary>
	/// Returns null with no log for an empty ID or a miss.
	/// </summary>
	public Bling getBling(string strBlingID) {
		if (string.IsNullOrEmpty(strBlingID)) {
			return null;
		}
		
		cleanBlings();
		
		for (int i=0; i<listBlings.Count; i++) {
			if (listBlings[i].ID == strBlingID) {
				return listBlings[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Matching the owning GameObject as well lets several objects share one ID and still be
	/// addressed separately.
	/// </summary>
	public bool playBling(string strBlingID, GameObject go) {
		if (go == null) {
			return false;
		}

		if (string.IsNullOrEmpty(strBlingID)) {
			Debug.Log("Empty string sent to BlingMaster.PlayBling");
			return false;
		}
		
		cleanBlings();
		
		for (int i=0; i<listBlings.Count; i++) {
			if (listBlings[i].ID == strBlingID && go == listBlings[i].gameObject) {
				return listBlings[i].play();
			}
		}
		
		Debug.Log("Did not find Bling with ID: " + strBlingID + " for game object: " + go.name + " (should you add it to BlingMaster AwakeReadGameObjects?");
		
		return false;
	}
	
	public bool stopBling(string strBlingID) {

		if (string.IsNullOrEmpty(strBlingID)) {
			Debug.Log("Empty string sent to BlingMaster.StopBling");
			return false;
		}
		
		cleanBlings();
		
		for (int i=0; i<listBlings.Count; i++) {
			if (listBlings[i].ID == strBlingID) {
				// Returns whatever the Bling's stopBling reports, not only whether it was found.
				return listBlings[i].stopBling();
			}
		}
		
		Debug.Log("Did not find Bling with ID: " + strBlingID + " (should you add it to BlingMaster AwakeReadGameObjects?");
		
		return false;
	}
	
	/// <summary>
	/// bKillGameObject additionally destroys the Bling's whole GameObject; otherwise only the
	/// Bling's own destroyBling runs before it is unlisted.
	/// </summary>
	public bool destroyBling(string strBlingID, bool bKillGameObject) {
		if (string.IsNullOrEmpty(strBlingID)) {
			Debug.Log("Empty string sent to BlingMaster.DestroyBling");
			return false;
		}

		cleanBlings();
		
		bool bRes = false;
		
		for (int i = 0; i < listBlings.Count; i++) {
			if (listBlings[i].ID == strBlingID) {
				// When destroyBling returns false, the loop moves on to the next Bling with the
				// same ID, so the first one that agrees is removed.
				bRes = listBlings[i].destroyBling();
				if (bRes) {
					if (bKillGameObject) {
						GameObject.DestroyObject(listBlings[i].gameObject);
					}
					// Nulling the slot and pruning at once unlists the Bling immediately; the
					// immediate return keeps the loop off the list that just shrank.
					listBlings[i] = null;
					cleanBlings();
					return true;
				}
			}
		}

		// Also reached when every matching Bling refused destruction, with the same message as a
		// miss.
		Debug.Log("Did not find Bling with ID: " + strBlingID + " (should you add it to BlingMaster AwakeReadGameObjects?");
		return false;
	}

	public bool stopBling(string strBlingID, GameObject go) {
		if (go == null) {
			return false;
		}
		
		if (string.IsNullOrEmpty(strBlingID)) {
			Debug.Log("Empty string sent to BlingMaster.StopBling");
			return false;
		}
		
		cleanBlings();
		
		for (int i=0; i<listBlings.Count; i++) {
			if (listBlings[i].ID == strBlingID && go == listBlings[i].gameObject) {
				return listBlings[i].stopBling();
			}
		}
		
		Debug.Log("Did not find Bling with ID: " + strBlingID + " for game object: " + go.name + " (should you add it to BlingMaster AwakeReadGameObjects?");
		
		return false;
	}
	
	private void cleanAnims() {
		for (int i = listAnims.Count - 1; i >= 0; i--) {
			if (listAnims[i] == null) {
				listAnims.RemoveAt(i);
			}
			else {
			}
		}
	}

	public bool playAnim(string strAnimName) {
		if (string.IsNullOrEmpty(strAnimName)) {
			Debug.Log("Empty string sent to BlingMaster.PlayAnim");
			return false;
		}
		
		cleanAnims();

		for (int i=0; i<listAnims.Count; i++) {
			if (listAnims[i].AnimName == strAnimName) {
				listAnims[i].play();
				// The result of play is not used, so true means only that the animation was found.
				return true;
			}
		}

		Debug.Log("Did not find SpriteAnimation with ID: " + strAnimName);
		
		return false;
	}

	public bool playAnim(string strAnimName, GameObject go) {
		if (string.IsNullOrEmpty(strAnimName)) {
			Debug.Log("Empty string sent to BlingMaster.PlayAnim");
			return false;
		}
		
		cleanAnims();
		
		for (int i=0; i<listAnims.Count; i++) {
			// A null go matches no live animation, so it ends in the log and false.
			if (listAnims[i].AnimName == strAnimName && listAnims[i].gameObject == go) {
				listAnims[i].play();
				return true;
			}
		}
		
		Debug.Log("Did not find SpriteAnimation with ID: " + strAnimName);
		
		return false;
	}

	/// <summary>
	/// Starts the first animation with this name, passing iStartFrame through as given.
	/// </summary>
	public bool playAnim(string strAnimName, int iStartFrame) {
		if (string.IsNullOrEmpty(strAnimName)) {
			Debug.Log("Empty string sent to BlingMaster.PlayAnim");
			return false;
		}

		cleanAnims();
		
		for (int i=0; i<listAnims.Count; i++) {
			if (listAnims[i].AnimName == strAnimName) {
				listAnims[i].play(iStartFrame);
				return true;
			}
		}
		
		Debug.Log("Did not find SpriteAnimation with ID: " + strAnimName);
		
		return false;
	}

	public bool stopAnim(string strAnimName) {
		if (string.IsNullOrEmpty(strAnimName)) {
			Debug.Log("Empty string sent to BlingMaster.StopAnim");
			return false;
		}

		cleanAnims();
		
		for (int i=0; i<listAnims.Count; i++) {
			if (listAnims[i].AnimName == strAnimName) {
				listAnims[i].stop();
				return true;
			}
		}
		
		Debug.Log("Did not find SpriteAnimation with ID: " + strAnimName);
		
		return false;
	}

	public bool stopAnim(string strAnimName, int iFrameShow) {
		if (string.IsNullOrEmpty(strAnimName)) {
			Debug.Log("Empty string sent to BlingMaster.StopAnim");
			return false;
		}
		
		cleanAnims();
		
		for (int i=0; i<listAnims.Count; i++) {
			if (listAnims[i].AnimName == strAnimName) {
				// The shown frame is set before stop is called.
				listAnims[i].frame(iFrameShow);
				listAnims[i].stop();
				return true;
			}
		}
		
		Debug.Log("Did not find SpriteAnimation with ID: " + strAnimName);
		
		return false;
	}
	
	public SpriteAnimation getAnim(string strAnimName) {
		if (string.IsNullOrEmpty(strAnimName)) {
			Debug.Log("Empty string sent to BlingMaster.GetAnim");
			return null;
		}
		
		cleanAnims();
		
		for (int i=0; i<listAnims.Count; i++) {
			if (listAnims[i].AnimName == strAnimName) {
				return listAnims[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same as getAnim but limited to animations on go; a miss returns null without logging.
	/// </summary>
	public SpriteAnimation getAnim(string strAnimName, GameObject go) {
		if (string.IsNullOrEmpty(strAnimName)) {
			Debug.Log("Empty string sent to BlingMaster.GetAnim");
			return null;
		}
		
		cleanAnims();
		
		for (int i=0; i<listAnims.Count; i++) {
			if (listAnims[i].AnimName == strAnimName && listAnims[i].gameObject == go) {
				return listAnims[i];
			}
		}
		
		return null;
	}
}
