/*
 * Turns the robot's head-motor positions into rotation of a shared inset camera and sends gaze
 * commands back to the robot. Each LateUpdate reads the motor sensors and forwards the centred
 * positions to the head control. It then maps those positions to pitch and yaw or, in debug mode,
 * clamps the accumulated rotation to configured limits. Look and CanLook together decide whether
 * the head control accepts input, and the enable, disable and reset methods flip them along with
 * the gaze caster. Resets recentre the robot through LookAtOverTime, which turns a world target
 * into 0–100 motor values.
 */
using UnityEngine;


[RequireComponent(typeof(GazeCaster))]
public class TrooperLook : MonoBehaviour
    {
    public bool DebugCam;

    public bool OverRideLookConstrants;
    public bool UesAccel;

    private GazeCaster MyGazeCaster;
    private ContextualMenuBilngcontroller ContextMenu;

    public PracticeHeadControl HeadControl;

    public TilitScriptTest StreamTilt;



    public Transform InsetCamTopRotationParent;
    /// <summary>
    /// Static, so every instance shares one camera transform, which is looked up by the InsetCamera
    /// tag when unset.
    /// </summary>
    public static Transform InsetCam;
    public Quaternion CameraGoalRotation;

    private Vector3 GyroStartRot;
    private Vector3 AccelStart = Vector3.zero;
    private Vector3 AccelLastFrame = Vector3.zero;
    private Vector3 GyroALL = Vector3.zero;

    private Quaternion AddRotation;
    public bool Look;
    public bool InEditor;

    public bool CanLook = true;

    Quaternion DeadSpace = new Quaternion(0, 0, 0, -1);


    private float XChange;
    private float YChange;

    [Header("CamConstranits")]
    public float XMin = -40;
    public float XMax = 40;
    public float YMin = -40;
    public float YMax = 40;
    /// <summary>
    /// Symmetric limits used in place of the X/Y bounds while the override is on, set through
    /// SetOverRideLook. Example: a limit of 20 allows 0–20 and 340–360.
    /// </summary>
    private float OverRideX = 20;
    private float OverRideY = 20;

    public bool isActive = true;

    public float CamResetTime = 1;

    #region Head Sensitivity

    [Header("Camera Sensitivity Settings")]
    [Header("X axis")]
    [Range(0.001f, 0.1f)]
    float anglePerTickX = 0.25f;
    private int lastHeadX = 50; // up down
    public float XSensativity = 0.01f;
    public float RotXRate = 50f;

    [Header("Y axis")]
    [Range(0.001f, 0.1f)]
    float anglePerTickY = 1.1f;
    private int lastHeadY = 50; // left right
    public float YSensativity = 0.01f;
    public float RotYRate = 50F;

    #endregion

    #region unity calls

    private void Start()
        {
        // Moves the minimums into the 0–360 form that eulerAngles returns. Example: -40 becomes
        // 320, so in LateUpdate a pitch between 180 and 320 clamps to 320.
        XMin = 360 + XMin;
        YMin = 360 + YMin;

        MyGazeCaster = GetComponent<GazeCaster>();
        ContextMenu = FindObjectOfType<ContextualMenuBilngcontroller>();
        if(HeadControl == null)
            {
            HeadControl = FindObjectOfType<PracticeHeadControl>();
            }

        if (InsetCam == null)
            {
            InsetCam = GameObject.FindGameObjectWithTag("InsetCamera").transform;
            }

        // SetUp needs MyGazeCaster, HeadControl and InsetCam, which are all resolved above.
        SetUp();

        }

    public void SetUp()
        {
        SetCanLook(CanLook);

        Input.gyro.enabled = true;

        Debug.Log("Setting CamStartROt to = " + InsetCam.rotation.eulerAngles.ToString());


        // Clears the base rotation; the camera's final local rotation is this goal multiplied by
        // AddRotation.
        CameraGoalRotation = Quaternion.identity;

        if (Input.gyro.enabled)
            {
            GyroStartRot = Input.gyro.attitude.eulerAngles;
            AddRotation = Quaternion.identity;
            }
        else
            {
            Debug.Log("No Gyro Detected!!");

            }

        MyGazeCaster.SetUp(true, InsetCam);
        }

    /// <summary>
    /// Resets only when a gaze caster exists. KeepControl passes through ResetCam to
    /// LookAtOverTime, where true re-enables look and gaze after the recentre command.
    /// </summary>
    public void ResetLookRecon(bool KeepControl = false)
        {
        SetCanLook(false);
        if (MyGazeCaster != null)
            {
            CameraGoalRotation = Quaternion.identity;
            MyGazeCaster.IsGazeActive = false;

            ResetCam(KeepControl);

            }

        }

    /// <summary>
    /// Unlike DisableAndResetLook, this leaves the camera and the robot where they are.
    /// </summary>
    public void DisableLook()
        {

        Debug.Log("Disabled Look");
        isActive = false;
        SetCanLook(false);
        SetLook(false);
        }

    public void DisableAndResetLook()
        {
        isActive = false;
        SetCanLook(false);
        ResetCam();
        }

    public void EnableLookRecon()
        {
        isActive = true;
        SetCanLook(true);
        SetLook(true);
        MyGazeCaster.IsGazeActive = true;
        // Re-bases the gyro and accelerometer readings at the moment look is enabled.
        GyroStartRot = Input.gyro.attitude.eulerAngles;

        AccelStart = Input.acceleration;
        AccelLastFrame = Vector3.zero;

        }

    public void ToggleReconLook()
        {

        // Toggling works only while the component is active and allowed to look; turning look on
        // reruns SetUp, and turning it off recentres.
        if (isActive && CanLook)
            {
            SetLook(!Look);

            if (Look)
                {
                SetUp();
                }
            else
                {
                ResetCam();
                }

            }

        }

    void ResetCam(bool Drity = false)
        {
        Debug.Log("RESET CAM");

        // Blocks head input during the reset. CanLook is restored at the end but Look stays false,
        // so input remains off until something sets Look again.
        SetCanLook(false);
        SetLook(false);

        // Recovers the camera when the reference is missing; SetUp runs only if a tagged object
        // exists.
        if (InsetCam == null)
            {
            GameObject insetCamObject = GameObject.FindGameObjectWithTag("InsetCamera");
            if (insetCamObject != null)
                {
                InsetCam = insetCamObject.transform;
                SetUp();
                }
            }

        GyroStartRot = Input.gyro.attitude.eulerAngles;
        MyGazeCaster.IsGazeActive = false;

        // A zero vector selects LookAtOverTime's fixed default gaze branch.
        LookAtOverTime(Vector3.zero, Drity);

        AddRotation = Quaternion.identity;

        SetCanLook(true);

        }

    private void LateUpdate()
        {
        Vector3 Attitude = Vector3.zero;

        VideoService.SensorData sensors = VideoService.Sensors();

        // Sensor values run 0–100 with 50 as centre, so subtracting 50 gives -50..50. Example: 70
        // becomes 20.
        float currentUpDownPOS = sensors.motor_up_down - 50;
        float currentLRPOS = sensors.motor_left_right - 50;

        HeadControl.PassedHeadPOS((int)currentUpDownPOS, (int)currentLRPOS);

        // Roll is dropped, so the camera only pitches and yaws.
        Attitude = AddRotation.eulerAngles;
        Attitude.z = 0;

        if (DebugCam)
            {
            if (Look)
                {

                Attitude = AddRotation.eulerAngles;

                if (!OverRideLookConstrants)
                    {
                    // Angles come back in 0–360, so values below 180 are positive turns and values
                    // above it are negative; each range is clamped to its own bound.
                    if (Attitude.x > XMax && Attitude.x < 180)
                        {
                        Attitude.x = XMax;
                        }

                    if (Attitude.x > 180 && Attitude.x < XMin)
                        {
                        Attitude.x = XMin;
                        }

                    if (Attitude.y > YMax && Attitude.y < 180)
                        {
                        Attitude.y = YMax;
                        }

                    if (Attitude.y > 180 && Attitude.y < YMin)
                        {
                        Attitude.y = YMin;
                        }
                    }
                else
                    {
                    if (OverRideLookConstrants)
                        {
                        if (Attitude.x > OverRideX && Attitude.x < 180)
                            {
                            Attitude.x = OverRideX;
                            }

                        if (Attitude.x > 180 && Attitude.x < 360 - OverRideX)
                            {
                            Attitude.x = 360 - OverRideX;
                            }

                        if (Attitude.y > OverRideY && Attitude.y < 180)
                            {
                            Attitude.y = OverRideY;
                            }

                        if (Attitude.y > 180 && Attitude.y < 360 - OverRideY)
                            {
                            Attitude.y = 360 - OverRideY;
                            }
                        }
                    }
                }

            AddRotation = Quaternion.Euler(Attitude);

            InsetCam.localRotation = CameraGoalRotation * AddRotation;
            }
        else
            {
            // A change of 1 or less keeps the previous value, which damps sensor jitter. Example:
            // with anglePerTickX at 0.25, a centred value of 20 gives a pitch of -5 degrees,
            // because the pitch sign is inverted.
            if (Mathf.Abs(lastHeadX - currentUpDownPOS) > 1)
                    {
                    lastHeadX = (int)currentUpDownPOS;
                    Attitude.x = -currentUpDownPOS * anglePerTickX;
                    }
                else
                    {
                    Attitude.x = -lastHeadX * anglePerTickX;
                    }

                if (Mathf.Abs(lastHeadY - currentLRPOS) > 1)
                    {
                    lastHeadY = (int)currentLRPOS;
                    // Example: with anglePerTickY at 1.1, a centred value of 10 gives 11 degrees
                    // of yaw.
                    Attitude.y = currentLRPOS * anglePerTickY;
                    }
                else
                    {
                    Attitude.y = lastHeadY* anglePerTickY;
                    }

                AddRotation = Quaternion.Euler(Attitude);

                // The camera is skipped while its object is inactive, but AddRotation is still
                // updated.
                if (InsetCam.gameObject.activeSelf)
                    {
                    InsetCam.localRotation = CameraGoalRotation * AddRotation;
                    }
                }
        }

    #endregion






    #region Helper Calls

    #region OrverRides

    /// <summary>
    /// The override also sets Look and CanLook, so enabling it opens head input and disabling it
    /// closes it.
    /// </summary>
    public void SetOverRideLook(bool OverRide, float Xcon = 20, float Ycon = 20)
        {
        OverRideLookConstrants = OverRide;
        OverRideX = Xcon;
        OverRideY = Ycon;
        SetLook(OverRide);
        SetCanLook(OverRide);
        }

    #endregion
    public void LookAtOverTime(Vector3 targetPOS, bool Dirty = false)
        {

        if (targetPOS != Vector3.zero)
            {
            // Points the camera along the user's current grid facing in 90-degree steps, so the
            // angles below are measured from that heading.
            Quaternion EulerRotationCamreaToUser = Quaternion.Euler(0, 90 * TileGridInputHandler.curentFacing, 0);

            InsetCam.rotation = EulerRotationCamreaToUser;
            Vector3 CamForward = InsetCam.forward;
            Vector3 CamRight = InsetCam.right;

            float AngleLR = Vector3.SignedAngle(targetPOS - InsetCam.position, CamForward, Vector3.up);
            Debug.Log("AngleLR = " + AngleLR);

            // Converts the yaw angle to a motor value centred on 50. Example: AngleLR of -22 at
            // 1.1 degrees per tick gives 22 / 1.1 + 50 = 70.
            int LR = (int)(-(AngleLR / anglePerTickY) + 50);
            Debug.Log("LR = " + LR);

            float AngleUD = Vector3.SignedAngle(targetPOS - InsetCam.position, CamRight, Vector3.right);
            Debug.Log("AngleUD = " + AngleUD);

            // Dividing by the reciprocal multiplies by anglePerTickX. Example: AngleUD of 40 gives
            // 40 * 0.25 + 50 = 60.
            int UD = (int)(AngleUD / (1 / anglePerTickX) + 50);
            Debug.Log("UD = " + UD);

            // Both values are clamped to 0–100, so the byte casts below stay in range.
            if (UD > 100)
                {
                UD = 100;
                }

            if (UD < 0)
                {
                UD = 0;
                }

            if (LR > 100)
                {
                LR = 100;
                }

            if (LR < 0)
                {
                LR = 0;
                }

            RobotDeviceCommand.Gaze((byte)LR, (byte)UD, 500);
            SetCanLook(false);
            // The local rotation is cleared after the command; LateUpdate rebuilds it from the
            // sensor values.
            InsetCam.localRotation = Quaternion.identity;
            }
        else
            {
            // With no target, a fixed pose is sent instead, and CanLook is left unchanged.
            RobotDeviceCommand.Gaze(50, 75, 500);
            }

        if (Dirty)
            {

            EnableLookRecon();
            }

        if (ContextMenu != null)
            {
            // Clears the menu's transition flag once the command is issued.
            ContextMenu.inTrasnist = false;

            }


        }

    /// <summary>
    /// Head input is accepted only while both Look and CanLook are true; SetCanLook and SetLook
    /// apply the same rule, so either one can close input.
    /// </summary>
    public void SetCanLook(bool State)
        {
        CanLook = State;
        if (Look && CanLook)
            {
            HeadControl.UpdateAcceptInput(true);
            }
        else
            {
            HeadControl.UpdateAcceptInput(false);
            }

        }

    public void SetLook(bool State)
        {
        Look = State;
        if (Look && CanLook)
            {
            HeadControl.UpdateAcceptInput(true);
            }
        else
            {
            HeadControl.UpdateAcceptInput(false);
            }

        }
    #endregion





    }
