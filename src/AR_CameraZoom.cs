using UnityEngine;

public class AR_CameraZoom : MonoBehaviour
{
    public Vector3 StartPos;
    public Transform Cube;
    public Vector3 Offset = Vector3.zero;
    public float ZoomFactor = 1;
    public Transform Cam;
    public Vector3 CamStart = Vector3.zero;


    // Use this for initialization
    void Start()
    {
        CamStart = Cam.position;
    }

    // Update is called once per frame
    void Update()
    {

        // StartPos is read before this frame's scale is applied, so Offset is the move that the
        // new scale gives the cube, and the object moves back by it.
        StartPos = Cube.position;

        transform.localScale = Vector3.one * ZoomFactor;

        Debug.Log("Cube Pos = " + Cube.position.ToString());

        Offset = Cube.position - StartPos;

        transform.position -= Offset;
    }
}
