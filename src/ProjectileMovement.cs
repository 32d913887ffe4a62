using UnityEngine;

public class ProjectileMovement : MonoBehaviour
{
    // X-wing and TIE fighter laser move downward
    public float speed = 50f;

    void Update()
    {
        // Translate defaults to local space, so shots travel along their own down axis.
        transform.Translate(Vector3.down * speed * Time.deltaTime);
    }
}
