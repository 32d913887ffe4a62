using UnityEngine;

public class TestScale : MonoBehaviour {

    public Vector3 StartPos;
    public Transform Cube;
    public Vector3 Offset = Vector3.zero;
    public float ScaleFactor = 1;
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

        // Same pattern as AR_CameraZoom: StartPos is read before the scale is applied, so Offset
        // is the move that the new scale gives the cube.
        StartPos = Cube.position;

        transform.localScale = Vector3.one * ScaleFactor;

        Debug.Log("Cube Pos = " + Cube.position.ToString());

        Offset = Cube.position - StartPos;

        transform.position -= Offset;

    }
}
