/*
 * Drives an inset camera's yaw and pitch from two 0–100 pose values centred on 50. Start nests the
 * camera under the up-down pivot and that pivot under the left-right pivot, so yaw on the outer
 * pivot carries the pitch pivot and the camera with it; it then applies the configured offsets.
 * The Adjust methods are public for outside pose input, and Update feeds the inspector debug
 * sliders into them while DebugMovement is on.
 */
using UnityEngine;

public class Inset_OrbitCam : MonoBehaviour
{

    public bool DebugMovement;
    public Transform PivotPointLeftRight;
    public Transform PivotPointUpDown;
    public Camera InsetCam;

    [Range(0, 100)]
    public int DebugHeadUpDown = 50;

    [Range(0, 100)]
    public int DebugHeadLeftRight = 50;

    public float FOV = 110;

    public Vector3 BaseOffset = Vector3.zero;
    public Vector3 UpDownPOSOffset = Vector3.zero;
    public Vector3 CameraPOSOffset = Vector3.zero;
    public Vector3 CameraROTOffset = Vector3.zero;

    public float Up_Down_DegreesPerPoint = 1f;
    public float Left_Right_DegreesPerPoint = 1f;



    private float lastCameraRotY = -0.666f;

    // Start is called before the first frame update
    void Start()
        {
        transform.localPosition = BaseOffset;
        PivotPointUpDown.parent = PivotPointLeftRight;
        InsetCam.transform.parent = PivotPointUpDown;

        PivotPointUpDown.localPosition = UpDownPOSOffset;
        InsetCam.transform.localPosition = CameraPOSOffset;
        InsetCam.transform.localRotation = Quaternion.Euler(CameraROTOffset);

        }

    // Update is called once per frame
    void Update()
        {

        if (DebugMovement)
            {

            // Offsets are re-applied every debug frame so that inspector edits show up live.
            PivotPointUpDown.localPosition = UpDownPOSOffset;
            InsetCam.transform.localPosition = CameraPOSOffset;
            InsetCam.transform.localRotation = Quaternion.Euler(CameraROTOffset);


            AdjustCamLeftRight(DebugHeadLeftRight);
            AdjustCamUpDown(DebugHeadUpDown);
            }
        }

    public void AdjustCamLeftRight(int Pose)
        {

        // Out-of-range poses are logged and ignored, which leaves the last rotation in place.
        if (Pose > 100 || Pose < 0)
            {
            Debug.Log(" INVAILD LEFT RIGHT POSE!!!  :" + Pose);
            return;
            }

        // Example: Pose 80 at 1 degree per point gives (80 - 50) * 1 = 30 degrees of yaw; Pose 50
        // centres the camera.
        float pose = (Pose - 50) * Left_Right_DegreesPerPoint;

        // Only the Y angle is replaced; X and Z are read back from the current rotation, so any
        // other tilt survives.
        PivotPointLeftRight.localRotation =
        
            Quaternion.Euler(
                new Vector3(
                    PivotPointLeftRight.localRotation.eulerAngles.x, 
                    pose, 
                    PivotPointLeftRight.localRotation.eulerAngles.z));

        }

    public void AdjustCamUpDown(int Pose)
        {

        if (Pose > 100 || Pose < 0)
            {
            Debug.Log(" INVAILD UP DOWN POSE!!!  :" + Pose);
            return;
            }

        // Example: Pose 20 at 1.5 degrees per point gives (20 - 50) * 1.5 = -45 degrees of pitch
        // about X.
        float pose = (Pose - 50) * Up_Down_DegreesPerPoint;

        PivotPointUpDown.localRotation =
        
            Quaternion.Euler(
                new Vector3(
                    pose,
                    PivotPointUpDown.localRotation.eulerAngles.y,
                    PivotPointUpDown.localRotation.eulerAngles.z));

        }

    }
