/*
 * Spins this object around its local up axis at Speed degrees per second.
 */
using UnityEngine;

public class Rotate_Gonk : MonoBehaviour {
    public float Speed;

    void Update () {
        transform.Rotate(Vector3.up * Speed * Time.deltaTime);
    }
}
