using UnityEngine;

public class ClickDebug : MonoBehaviour {

    public LayerMask HitCheckMask;

	// Update is called once per frame
	void Update () {
	}
}
