/*
 * Every TimeDelayToReactivate seconds, starting at once, switches this object and its descendants
 * off and on so that their OnEnable-driven effects restart.
 */
using UnityEngine;

public class ExplosionDemoReactivator : MonoBehaviour {
    public float TimeDelayToReactivate = 3;
    void Start() {
        // The interval is read once here, so changing TimeDelayToReactivate later has no effect.
        InvokeRepeating("Reactivate", 0, TimeDelayToReactivate);
    }
    void Reactivate() {
        foreach (Transform child in GetComponentsInChildren<Transform>()) {
            child.gameObject.SetActive(false);
            child.gameObject.SetActive(true);
        }
    }
}
