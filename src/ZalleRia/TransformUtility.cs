/*
 * Static helpers that move a transform toward a point, place a child relative to a parent, and
 * turn a transform to face a camera, either at once or gradually, with chosen Euler axes held.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalleRia{ 
public class TransformUtility
{
	public static Vector3 movePosition(Transform transform, Vector3 destination_position, float speed, float deltaTime)
	{
		// Covers speed * deltaTime of the remaining gap each call, easing out: speed 5 at
		// deltaTime 0.02 closes 10% per frame, and 50 or more arrives at once.
		transform.position = Vector3.Lerp(transform.position, destination_position, speed * deltaTime);
		return transform.position;
	}

	public static void snapToTransform(Transform parent, Transform child, Vector3 position_offset)
	{
		child.rotation = parent.rotation;
		// The offset is in the parent's rotated frame, so (0, 0, 2) lands two units along the
		// parent's forward.
		child.position = parent.position + (parent.rotation * position_offset);
	}

	public static void snapToCamera(Transform transform, Camera camera, 
									bool rotate_x = true, 
									bool rotate_y= true, 
									bool rotate_z = true)
	{
		
		Quaternion oldRotation = transform.rotation;
		transform.LookAt(camera.transform);
		Quaternion newrotation = transform.rotation;
		Vector3 euler1 = newrotation.eulerAngles;
		Vector3 euler0 = oldRotation.eulerAngles;

		// Disabled axes keep the old Euler angle, so enabling only rotate_y turns the object about
		// its vertical axis alone.
		if (!rotate_x) 
		{
			euler1.x = euler0.x;
		}
		if (!rotate_y) 
		{
			euler1.y = euler0.y;
		}
		if (!rotate_z) 
		{
			euler1.z = euler0.z;
		}
		transform.rotation = Quaternion.Euler(euler1);
	}

	public static void rotateToCamera(Transform transform, Camera camera, float speed, float deltaTime,
							  bool rotate_x = true, 
									  bool rotate_y= true, 
									  bool rotate_z = true)
	{
		Quaternion oldRotation = transform.rotation;
		transform.LookAt(camera.transform);
		Quaternion newrotation = transform.rotation;
		Vector3 euler1 = newrotation.eulerAngles;
		Vector3 euler0 = oldRotation.eulerAngles;

		if (rotate_x) 
		{
			// LerpAngle takes the short way around 360, so 350 toward 10 passes through 0.
			euler1.x = Mathf.LerpAngle(euler0.x, euler1.x, speed * deltaTime);;
		}

		else
		{
			euler1.x = euler0.x;
		}

		if (rotate_y) 
		{
			euler1.y = Mathf.LerpAngle(euler0.y, euler1.y, speed * deltaTime);;
		}

		else
		{
			euler1.y = euler0.y;
		}

		if (rotate_z) 
		{
			euler1.z = Mathf.LerpAngle(euler0.z, euler1.z, speed * deltaTime);;
		}

		else
		{
			euler1.z = euler0.z;
		}
		transform.rotation = Quaternion.Euler(euler1);
	}
}
}
