/*
 * Destroys its whole GameObject once duration seconds of real time have passed since timeStart.
 */
using UnityEngine;

public class BlingKiller : MonoBehaviour {
public float timeStart;
public float duration;

private bool bDead;

	// Update is called once per frame
	void Update () {
		if (bDead) {
			return;
		}
		
		if (Time.realtimeSinceStartup - timeStart < duration) {
			return;
		}

		bDead = true;
		GameObject.DestroyObject(this.gameObject);
	}
}
