/*
 * When enabled, subscribes to the first AR_ScaleCaster found in the scene and reacts right away to
 * its position. Each broadcast sets X/Z scale from the distance, and it lowers and tilts the
 * object as that distance shrinks below 10 units. When disabled, it unsubscribes and puts back
 * StartScale, the rotation it saved and its starting height.
 */
using UnityEngine;

public class AR_ScaleCatcher : MonoBehaviour
{
    private float Scale = 10.0f;
    private float Distance = 1.0f;

    private Quaternion StartRot;
    private float StartY;
    private bool Flip;
    
    public AR_ScaleCaster MyCaster;
    public float StartScale = 1.0f;

    private void OnEnable()
    {
        StartRot = transform.rotation;
        StartY = transform.position.y;

        MyCaster = GameObject.FindObjectOfType<AR_ScaleCaster>();
        MyCaster.UpdateScale += UpdateScaleAndRotation;

        UpdateScaleAndRotation(MyCaster.transform.position);
    }

    private void OnDisable()
    {
        if(MyCaster != null)
        {
            MyCaster.UpdateScale -= UpdateScaleAndRotation;
        }

        transform.localScale = Vector3.one * StartScale;
        transform.rotation = StartRot;
        transform.position = new Vector3(transform.position.x, StartY, transform.position.z);
    }

    private void UpdateScaleAndRotation(Vector3 PlayerPOS)
    {
        var Dist = Vector3.Distance(PlayerPOS, transform.position);

        // Lerp clamps t to 0..1, so at distance 10 or more the height stays StartY, and at
        // distance 0 it is -0.25.
        float newY = Mathf.Lerp(-0.25f, StartY, Dist  / 10.0f);
        float yaw = Mathf.Lerp(90, StartRot.eulerAngles.x, Dist / 10.0f);

        // Scale times Distance starts at 10, so while updates stay finite this gives 10 / Dist; at
        // distance 2 the X/Z scale is 5.
        float newScale = Scale * (Distance / Dist);

        // A distance of zero gives an infinite value, and this check stops it from being applied.
        if (newScale > 0 && newScale < Mathf.Infinity)
        {
            transform.localScale = new Vector3(1.0f * newScale, 1, 1.0f * newScale);
        }
        transform.rotation = Quaternion.Euler(yaw, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
        transform.position = new Vector3(transform.position.x, newY, transform.position.z);

        Scale = newScale;
        Distance = Dist;

        if(!Flip && Dist <= 1)
        {
            Flip = true;
        }

    }
}
