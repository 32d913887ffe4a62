/*
 * Fires endless two-shot bursts: Rest schedules Fire1, which shoots from guns[0] and schedules
 * Fire2, which shoots from guns[1] and schedules Rest. With the defaults, one cycle lasts 2.5 +
 * 2×0.1 = 2.7 s.
 */
using UnityEngine;

public class TieFighter_Fire : MonoBehaviour
{

    public GameObject projectile;
    public Transform[] guns = new Transform[2];
    public float restTime = 2.5f;
    public float fireDelay = 0.1f;
    public float killTime = 2.0f;

    // Use this for initialization
    void Start()
    {
        Rest();
    }

    void Rest()
    {
        // Invoke looks the method up by its name, so renaming Fire1 breaks the loop.
        Invoke("Fire1", restTime);
    }

    void Fire1()
    {
        GameObject temporaryProjectile = Instantiate(projectile, guns[0].position, transform.rotation);
        Invoke("Fire2", fireDelay);
        Destroy(temporaryProjectile, killTime);
    }

    void Fire2()
    {
        GameObject temporaryProjectile = Instantiate(projectile, guns[1].position, transform.rotation);
        Invoke("Rest", fireDelay);
        Destroy(temporaryProjectile, killTime);
    }
}
