/*
 * Mouse drag moves WorldAnchor around a fixed camera: with left shift, horizontal drag spins it
 * about world up; otherwise vertical drag scales it. For scaling, the camera is parented to the
 * anchor so the scale shifts it, then the anchor takes that shift plus a rescaled center offset
 * and the camera is put back.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Camera))]
public class AR_TouchZoom : MonoBehaviour {

    public Transform WorldAnchor;

    LayerMask Ground;

    public bool CanZoomScale = true;

    public bool CanRotate = true;

    public float RotSpeed;

    public float ScaleSpeed;

    public GameObject Looker;
    public bool Moving;
    
    Camera MyCam;

    Vector3 LastMouse;
    // Use this for initialization
    void Start () {
        Ground = 1 << LayerMask.NameToLayer("GroundPlane");
	}
	
	// Update is called once per frame
	void Update () {
        Moving = false;
        if (Input.GetKey(KeyCode.LeftShift))
        {

            if(Input.GetMouseButtonDown(0))
            {
                LastMouse = Input.mousePosition;
            }

            if(Input.GetMouseButton(0))
            {
                Debug.Log(((LastMouse - Input.mousePosition).normalized).ToString("F4"));
                // LastMouse is refreshed each frame here, so Amount is only the horizontal part of
                // the unit drag direction; rotation speed does not depend on drag speed.
                float Amount = ((LastMouse - Input.mousePosition)).normalized.x;
                LastMouse = Input.mousePosition;
                WorldAnchor.Rotate(Vector3.up, RotSpeed * Time.deltaTime * Amount);

            }

        }

        else
        {

            if (Input.GetMouseButtonDown(0))
            {
                LastMouse = Input.mousePosition;
            }

            if (Input.GetMouseButton(0))
            {
                RaycastHit hitInfo = new RaycastHit();

                Vector3 CenterOffset = WorldAnchor.position;

                float CenterDistance = 1;

                if (Physics.Raycast(transform.position,transform.forward, out hitInfo, 
                    Mathf.Infinity, Ground))
                {
                    Debug.Log("Hit");

                    Looker.transform.position = hitInfo.point;
                    CenterOffset += hitInfo.point;
                    CenterDistance = CenterOffset.magnitude;
                    CenterOffset.Normalize();
                }

                // LastMouse is set only on press in this branch, so Amount is the vertical part of
                // the unit vector from the pointer to the press point; below the press point it is
                // positive and the anchor grows.
                float Amount = (((LastMouse - Input.mousePosition)).normalized.y);

                Transform Parent = transform.parent;
                Vector3 TempPos = transform.position;
                transform.parent = WorldAnchor;
                float y = WorldAnchor.localScale.y;
                CenterDistance /= y;
                // Scale changes each frame by the vertical drag direction; a step that would take
                // y to zero or below is skipped.
                float NewY = y + Amount * Time.deltaTime * ScaleSpeed;
                if (NewY > 0) y = NewY;

                WorldAnchor.localScale = Vector3.one * y;
                transform.parent = Parent;
                // CenterDistance was divided by the old scale, so the offset length grows with the
                // scale: length 4 at y 2 becomes 4.4 at y 2.2.
                CenterOffset *= CenterDistance * y;
                WorldAnchor.position = (transform.position - TempPos) + CenterOffset;
                transform.position = TempPos;
            }
        }
    }
}
