/*
 * Turns the sprite each LateUpdate to face the same way as the object tagged InsetCamera, or the
 * main camera if no such object is found, while keeping the sprite's own z roll.
 */
using UnityEngine;

/// <summary>
/// Billboard sprite.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class BillboardSprite : MonoBehaviour {
	private static Transform billboardCamera = null;

	private Transform BillboardCamera
	{
     
			get
			{
            GameObject insetCamera = GameObject.FindGameObjectWithTag("InsetCamera");
            billboardCamera = null != insetCamera ? insetCamera.transform : null;
                if (null == billboardCamera)
                {
                Debug.Log(" no Inset Cam!!!");
                    billboardCamera = Camera.main.transform;
                }
                return billboardCamera;
			}
     
	}

	private void FaceCamera()
    {
        float cachedZrotation = transform.transform.eulerAngles.z;
		// BillboardCamera is read first in the argument list and stores the camera in the static
		// field that the second argument reads.
		transform.LookAt(transform.position + (BillboardCamera.rotation * Vector3.forward),
            billboardCamera.rotation * Vector3.up);
        transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, cachedZrotation));
    }
 

	private void LateUpdate()
	{
		FaceCamera();

	}
}
