/*
 * Fires endless four-shot bursts by chaining Invoke calls: Rest schedules Fire1 after restTime,
 * and each FireN shoots one projectile from guns[N-1] at this object's rotation and schedules the
 * next. Fire4 schedules Rest, so with the defaults a cycle lasts 3.0 + 4×0.1 = 3.4 s.
 */
using UnityEngine;

public class Xwing_Fire : MonoBehaviour
{

    public GameObject projectile;
    /// <summary>
    /// Needs at least four entries, because Fire4 reads guns[3].
    /// </summary>
    public Transform[] guns = new Transform[4];
    public float restTime = 3.0f;
    public float fireDelay = 0.1f;
    public float killTime = 2.0f;

    // Use this for initialization
    void Start()
    {
        Rest();
    }

    void Rest()
    {
        Invoke("Fire1", restTime);
    }

    void Fire1()
    {
        GameObject temporaryProjectile = Instantiate(projectile, guns[0].position, transform.rotation);
        Invoke("Fire2", fireDelay);
        // Each shot is destroyed killTime after it is fired, apart from the burst timing.
        Destroy(temporaryProjectile, killTime);
    }

    void Fire2()
    {
        GameObject temporaryProjectile = Instantiate(projectile, guns[1].position, transform.rotation);
        Invoke("Fire3", fireDelay);
        Destroy(temporaryProjectile, killTime);
    }

    void Fire3()
    {
        GameObject temporaryProjectile = Instantiate(projectile, guns[2].position, transform.rotation);
        Invoke("Fire4", fireDelay);
        Destroy(temporaryProjectile, killTime);
    }

    void Fire4()
    {
        GameObject temporaryProjectile = Instantiate(projectile, guns[3].position, transform.rotation);
        Invoke("Rest", fireDelay);
        Destroy(temporaryProjectile, killTime);
    }

}
