/*
 * Spins its object around the local Y axis by RotationSpeed degrees per second.
 */
using UnityEngine;

public class CreateAction_Rotator : MonoBehaviour
{
	public float RotationSpeed = 1.0f;

	void Update()
	{
		transform.Rotate(new Vector3(0.0f, Time.deltaTime * RotationSpeed, 0.0f ));
	}
}
