using UnityEngine;

public class CanvasHelper : MonoBehaviour {

    /// <summary>
    /// Must be assigned in the inspector, because Update reads it every frame.
    /// </summary>
    public Canvas MyCanVas;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        //this fix sometimes Unity can lost this configuration when we address upload note and reload the scene, like the case in last scene before Family scene
        //I tried to config in Start(), but it seem doesn't work, for lost this configuration, I think it lost this when reload scene
        //Sometimes when it was loaded, at the point this object was been called Start()
        //Camera.main && worldCamera are probably null, and was set before Start() was been called
        if (MyCanVas.worldCamera == null) {
            // If Camera.main is also null, this assigns null and the check simply runs again next
            // frame.
            MyCanVas.worldCamera = Camera.main;
        }


	}
}
