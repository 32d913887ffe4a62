/*
 * Spawns one plasma bullet at this object's position and rotation each time Space is pressed down.
 */
using UnityEngine;

public class PlasmaBullet_TestFire : MonoBehaviour
{
    [SerializeField] private GameObject _PlasmaBulletPrefab;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameObject obj= Instantiate(_PlasmaBulletPrefab, transform.position, transform.rotation);
        }
    }
}
