/*
 * Rotates a tagged inset camera from the device gyroscope while look mode is on. SetUp stores the
 * camera's start rotation and a gyro baseline. Update turns the attitude relative to that baseline
 * into a pitch and yaw offset, and LateUpdate applies the offset on top of the start rotation.
 * Turning look off blends the camera back to its start over about one second and blocks toggling
 * until the blend is done.
 */
using UnityEngine;
using System.Collections;

public class ReconLogic : MonoBehaviour
{

    public Transform InsetCam;
    public Quaternion CamStartRot;
    public Quaternion StartRot;
    public Quaternion AddRotation;
    public bool Look;

    Quaternion GyroStartRot;
    public bool HasGyro;
    public float XChange;
    public float ZChange;

    /// <summary>
    /// GyroToUnity maps a raw attitude of (0,0,0,1) to this value, so a baseline equal to it is
    /// sampled again in Update.
    /// </summary>
    Quaternion DeadSpace = new Quaternion(0, 0, 0, -1);

    [Header("Camera Sensitivity Settings")]
    //X Axis Vars------------------
    [Header("X axis")]
    [Range(.01f, .99f)]
    public float XSensativity = .1f;
    public float RotXRate = 10;
    //Z Axis Vars
    [Header("Y axis")]
    [Range(.01f, 1f)]
    public float ZSensativity = .1f;
    public float RotZRate = 10;
    //=============================

    public bool CanLook = true;
    // Use this for initialization
    public void SetUp()
    {
        Input.gyro.enabled = true;
        InsetCam = GameObject.FindGameObjectWithTag("InsetCamera").transform;
        CamStartRot = InsetCam.rotation;
        // HasGyro is set only if the flag reads true after enabling it.
        if (Input.gyro.enabled)
        {
            HasGyro = true;
            GyroStartRot = GyroToUnity(Input.gyro.attitude);
            AddRotation = Quaternion.identity;
        }
        else
        {
            Debug.Log("No Gyro Detected!!");
        }
    }

    public void ToggleReconLook()
    {
        if (CanLook)
        {
            Look = !Look;

            if (Look)
            {
                SetUp();
            }
            else
            {
                // Blocks further toggles until ResetCam finishes, so look cannot restart in the
                // middle of the blend.
                CanLook = false;
                StartCoroutine(ResetCam());
            }
        }
    }

    IEnumerator ResetCam()
    {
        float Timer = 0;
        Quaternion Temp = InsetCam.rotation;
        // Timer advances by frame time, so the blend takes about one second. The last Slerp gets a
        // Timer just above 1, which Quaternion.Slerp clamps, so the camera lands exactly on
        // CamStartRot.
        while (Timer <= 1)
        {
            InsetCam.rotation = Quaternion.Slerp(Temp, CamStartRot, Timer);
            Timer += Time.deltaTime;
            Debug.Log(Timer.ToString());
            yield return null;
        }
        InsetCam.rotation = Quaternion.Slerp(Temp, CamStartRot, Timer);
        CanLook = true;
    }


    void Update()
    {
        if (Look)
        {
            if (GyroStartRot == DeadSpace && HasGyro)
            {
                Debug.Log("Gyro Reset");
                GyroStartRot = GyroToUnity(Input.gyro.attitude);
                Debug.Log(GyroStartRot.ToString());
            }

            // The current attitude times the inverse of the baseline gives the rotation made since
            // SetUp.
            AddRotation = GyroToUnity(Input.gyro.attitude) * Quaternion.Inverse(GyroStartRot);
            // Remaps the axes: negative device y becomes pitch, device z becomes yaw, and roll is
            // dropped.
            AddRotation.eulerAngles = new Vector3(-AddRotation.eulerAngles.y, AddRotation.eulerAngles.z, 0);
        }
    }

    void LateUpdate()
    {
        if (Look)
        {
            // Applied in LateUpdate, after Update has computed this frame's offset.
            InsetCam.rotation = CamStartRot * AddRotation;
        }
    }

    protected void OnGUI()
    {
        // The font scales with screen width; for example, 1080 pixels gives size 27.
        GUI.skin.label.fontSize = Screen.width / 40;

        GUILayout.Label("Orientation: " + Screen.orientation);
        GUILayout.Label("gyro Start: " + GyroStartRot);
        GUILayout.Label("gyro Raw: " + Input.gyro.attitude);
        GUILayout.Label("AddRot " + AddRotation);
        GUILayout.Label("Change Rate =  " + Input.gyro.rotationRate);
    }

    private static Quaternion GyroToUnity(Quaternion q)
    {
        // Negating z and w converts the gyro's right-handed attitude to Unity's left-handed
        // coordinates.
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }
}
