/*
 * Drives the trooper's body view and AR head camera from received data and inspector values.
 * SetupTrooper registers the server receive handlers and flags a head reset; the handler
 * registered with 78 stores a heading. Each Update rotates TrooperView by heading changes of at
 * least compassOffset, and recenters the head at 50 when Reset is set. It forwards HeadUpDown and
 * HeadLeftRight to the orbit camera only when they change.
 */
using UnityEngine;
using ZalleRia;
using System;

public class TrooperController : MonoBehaviour
{
    static System.Action<ServerService.Callback> cachedCallback;

    public Transform TrooperView;
    public bool Connect = true;

    /// <summary>
    /// -999 means no heading has been applied yet, so the first heading becomes the base without
    /// any rotation.
    /// </summary>
    public float bodyAngle = -999;
    private float bodyAngleWork, bodyAngleBlend = 0.25f;
    public float headUpDownMaxAngle = -30;
    public float headUpDownMinAngle = 30;
    public float compassOffset = 1;
    public float bodyHeading_deg = -1;
    public bool  Reset = false;
    public Inset_OrbitCam TrooperARCamController;

    [Range(0, 100)]
    public int HeadLeftRight = 50;
    [Range(0, 100)]
    public int HeadUpDown = 50;
    private int LeftRight = 50;
    private int UpDown = 50;



    // Use this for initialization
    void Start ()
    {
        TrooperARCamController = FindObjectOfType<Inset_OrbitCam>();
        SetupTrooper();
    }
	
    void OnEnable()
    {
        if (TrooperARCamController == null)
            TrooperARCamController = FindObjectOfType<Inset_OrbitCam>();
    }

    void OnDisable()
    {
        TrooperARCamController = null;
        // Re-registers the handlers even on disable, and also sets Reset; the camera controller
        // is looked up again in OnEnable before the next Update.
        SetupTrooper();
    }
	// Update is called once per frame
	void Update ()
    {

        // Setting Connect to true re-registers the handlers once, because SetupTrooper clears it
        // again.
        if (Connect)
        {
            SetupTrooper();
        }
        if(Reset)
        {         
            // Needs TrooperARCamController to be found; the cached values are synced too, so the
            // change checks below do not send 50 again.
            TrooperARCamController.AdjustCamUpDown(50);
            TrooperARCamController.AdjustCamLeftRight(50);
            HeadLeftRight = 50;
            HeadUpDown = 50;
            LeftRight = 50;
            UpDown = 50;
            Reset = false;
        }

        if (bodyHeading_deg != -1)
        {
            if (bodyAngle == -999)
            {

                bodyAngle = bodyHeading_deg;
                bodyAngleWork = bodyHeading_deg;
            }
            else
            {

                bodyAngleWork = bodyHeading_deg;
            }

            // Example: base 90, heading 92.5 and compassOffset 1 rotate 2.5 degrees and move the
            // base to 92.5; a heading of 90.6 from base 90 is ignored and the base stays, so small
            // drifts add up until they pass the offset.
            float angleDiff = bodyAngleWork - bodyAngle;

            if (Mathf.Abs(angleDiff) >= compassOffset)
            {
                TrooperView.Rotate(Vector3.up, angleDiff);
                bodyAngle = bodyAngleWork;
            }

        }

        if (UpDown != HeadUpDown)
        {
            TrooperARCamController.AdjustCamUpDown(HeadUpDown);
            UpDown = HeadUpDown;
            Debug.Log("HeadUpDown = " + HeadUpDown.ToString() +"  " + Time.realtimeSinceStartup.ToString());
        }
        if (LeftRight != HeadLeftRight)
        {
            TrooperARCamController.AdjustCamLeftRight(HeadLeftRight);
            LeftRight = HeadLeftRight;
            Debug.Log("HeadLeftRight = " + HeadLeftRight.ToString() + "  " + Time.realtimeSinceStartup.ToString());
        }
    }

    public void SetupTrooper()
    {
        Connect = false;
        Reset = true;
        ServerService.Receive(78, string.Empty, c =>
        {
            // Reads the 4-byte float at offset 20 of the received buffer, in the machine's byte
            // order.
            this.bodyHeading_deg = BitConverter.ToSingle(c.buffer, 20);
        }
        );

        ServerService.Receive(1020, string.Empty, c =>
        {
        }
        );
    }
}
