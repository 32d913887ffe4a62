/*
 * Spins the first child transform around its local Y axis every frame at mRotationSpeed degrees
 * per second, independent of frame rate.
 */
using UnityEngine;

public class CommArray : MonoBehaviour {
    Transform pRadar;
    public float mRotationSpeed = 200f; // in degrees per second

    void Start() {
        this.pRadar = this.transform.GetChild(0);
    }
    void Update() {
        pRadar.Rotate(new Vector3(0, Time.deltaTime * this.mRotationSpeed, 0));
    }
}
