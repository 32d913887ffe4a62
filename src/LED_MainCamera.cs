/*
 * Rotates the camera to match the device's gyroscope attitude, with a correction that eases toward
 * the compass heading.
 */
using UnityEngine;

public class LED_MainCamera : MonoBehaviour
{
	private void Start()
	{
		Input.gyro.enabled = true;
		Input.compass.enabled = true;
	}

	private void Update()
	{
		if (Input.gyro.enabled && Input.compass.enabled)
		{
			matchgyro();
		}
	}

	private void matchgyro()
	{
		// Remaps the gyroscope attitude into this transform's frame with fixed 90° rotations on
		// each side.
		Quaternion quaternion = Quaternion.Euler(90f, 0f, 0f) * Input.gyro.attitude * Quaternion.Euler(0f, 0f, 90f);
		if (Input.compass.timestamp > _lastCompassUpdateTime)
		{
			_lastCompassUpdateTime = Input.compass.timestamp;
			Vector3 normalized = Input.gyro.gravity.normalized;
			Vector3 rawVector = Input.compass.rawVector;
			// Removes the gravity component from the compass vector, leaving only its horizontal
			// heading.
			Vector3 from = rawVector - Vector3.Dot(normalized, rawVector) * normalized;
			_compassOrientation = Quaternion.Euler(180f, 0f, 0f) * Quaternion.Inverse(Quaternion.LookRotation(from, -normalized)) * Quaternion.Euler(0f, 0f, 90f);
			_targetCorrection = _compassOrientation * Quaternion.Inverse(quaternion);
		}
		// A correction more than 45° away snaps straight to the target. Smaller gaps close by 2%
		// per frame, which smooths compass jitter.
		if (Quaternion.Angle(_correction, _targetCorrection) > 45f)
		{
			_correction = _targetCorrection;
		}
		else
		{
			_correction = Quaternion.Slerp(_correction, _targetCorrection, 0.02f);
		}
		transform.rotation = _correction * quaternion;
	}

	private double _lastCompassUpdateTime;

	private Quaternion _correction = Quaternion.identity;

	private Quaternion _targetCorrection = Quaternion.identity;

	private Quaternion _compassOrientation = Quaternion.identity;
}
