/*
 * Spins the object about its local z axis at _RotationSpeed degrees per second.
 */
using UnityEngine;

public class IRReg_ring : MonoBehaviour
{
	private void Update()
	{
		transform.Rotate(0f, 0f, Time.deltaTime * _RotationSpeed);
	}

	[SerializeField]
	private float _RotationSpeed = 1f;
}
