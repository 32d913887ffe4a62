/*
 * At start, swaps each assigned prefab field for an instance placed on the matching plane. The
 * instance takes the plane's rotation followed by startRotation, gets startScale and becomes a
 * child of this object.
 */
using UnityEngine;

public class PlaneManager : MonoBehaviour
{
    public Transform farPlane;
    public Transform midPlane;
    public Transform closePlane;

    public GameObject farOBJ;
    public GameObject midOBJ;
    public GameObject closeOBJ;

    public Vector3 startScale = Vector3.one;
    public Vector3 startRotation = new Vector3(81.4f, 0, 0);
    // Start is called before the first frame update
    void Start()
    {
        SetUp();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetUp()
    {
        if (farOBJ != null)
        {
            // The field is replaced by the instance, so calling SetUp again clones that instance
            // rather than the prefab.
            farOBJ = Instantiate(farOBJ, farPlane.position, farPlane.rotation * Quaternion.Euler(startRotation));
            farOBJ.transform.localScale = startScale;
            // Setting parent keeps the world transform, so the local scale changes unless this
            // object's scale is one.
            farOBJ.transform.parent = this.transform;
        }

        if (midOBJ != null)
        {
            midOBJ = Instantiate(midOBJ, midPlane.position, midPlane.rotation * Quaternion.Euler(startRotation));
            midOBJ.transform.localScale = startScale;
            midOBJ.transform.parent = this.transform;
        }


        if (closeOBJ != null)
        {
            closeOBJ = Instantiate(closeOBJ, closePlane.position, closePlane.rotation * Quaternion.Euler(startRotation));
            closeOBJ.transform.localScale = startScale;
            closeOBJ.transform.parent = this.transform;
        }
    }


}
