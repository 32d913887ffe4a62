/*
 * Keeps one persistent GameState. The first Awake claims the static instance, survives scene
 * loads, caps the frame rate at 60 and creates a holder object, and any later copy destroys
 * itself. Static properties read through the instance and return fixed fallbacks when none exists
 * yet.
 */
using UnityEngine;
/*
============================================
This singleton will be in charge of state.
============================================
*/

public class GameState : MonoBehaviour {
	static GameState instance = null;
	
	private GameObject goHiddenCanvasGroups;
	public float UberAspectMaxNormal = 1.7877778f;
	public float UberAspectMaxStretch = 2.1753333f;

	public static GameState Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Unlike the other accessors this has no null check, so reading it before the first Awake
	/// throws.
	/// </summary>
	public static GameObject GameObjectGet {
		get{
			return instance.gameObject;
		}
	}

	public static float UberAspectNormalMax{
		get {
			if(instance == null){
				return 1.7877778f;
			}else {
				return instance.UberAspectMaxNormal;
			}
		}
	}
	/// <summary>
	/// Returns the UberAspectMaxStretch field whenever an instance exists.
	/// </summary>
	public static float UberAspectStretchMax {
		get {
			if(instance == null) {
				return 2.0655556f;
			}else {
				return instance.UberAspectMaxStretch;
			}
		}
	}
	public static float ScreenScaleFactor {
		get{
			if( instance == null ) {
				return 1f;
			}else {
				return instance.screenScaleFactor();
			}
		}
	}

	public static GameObject HiddenCanvasGroups {
		get {
			if(instance == null) {
				return null;
			}else {
				return instance.getHiddenCanvasGroups();
			}
		}
	}

	void Awake () {
		
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		
			Application.targetFrameRate = 60;
			
			init();
		}else{
			DestroyObject(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
	
	}

	void init() {
		goHiddenCanvasGroups = new GameObject("HiddenCanvasGroups");
	}

	/// <summary>
	/// Scales against a 1536-pixel-tall reference, so a 768-pixel screen gives 0.5.
	/// </summary>
	float screenScaleFactor() {
		return (float)Screen.height / 1536f;
	}

	GameObject getHiddenCanvasGroups() {
		// The holder is rebuilt when missing, for instance after a scene load destroys it, since
		// only the GameState object is kept across loads.
		if(goHiddenCanvasGroups == null) {
			goHiddenCanvasGroups = new GameObject("HiddenCanvasGroups");
		}
		return goHiddenCanvasGroups;
	}

	public static void AppSpecificSceneChange() {
	}
}
