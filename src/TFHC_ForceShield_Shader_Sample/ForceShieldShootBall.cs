/*
 * On each Fire1 press, spawns a copy of the bullet body at this object and pushes it toward the
 * point under the mouse cursor.
 */
using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample
{
public class ForceShieldShootBall : MonoBehaviour {
	public Rigidbody bullet;
	public Transform origshoot;
	public float speed = 1000;
	private float distance = 10;

	void Update () {

		if (Input.GetButtonDown("Fire1"))
		{
			// The z value puts the aim point 10 units in front of the main camera.
			Vector3 bulletvector = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance);
			bulletvector = Camera.main.ScreenToWorldPoint(bulletvector);
			Rigidbody clone;
			clone = (Rigidbody) Instantiate(bullet, transform.position, Quaternion.identity);
			clone.transform.LookAt(bulletvector);
			clone.AddForce(clone.transform.forward * speed);
		}
	}
}
}
