/*
 * Runs a recon aiming step driven by a robot's motor readings. ActivateTrueRecon picks a random
 * goal point from GoalRobotPoints and starts a coroutine that runs once per frame. While active,
 * the coroutine keeps the gaze object three units in front of the inset camera. It enables gaze
 * targeting only while both motor axes are within pointOffset of the goal. Once the gaze target
 * reports that it fired, the target is switched off and the loop ends. Setup is lazy and is
 * retried on each activation until it succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrueRecon : MonoBehaviour {

    public bool Fire;
    private MicroActionLogic MAL;
    [SerializeField]
    private GazeObject gazeObject;
    [SerializeField]
    private GazeMicroActionTarget gaseTarget;
    private GazeCaster Caster;
    [SerializeField]
    private GazeDistanceDisplay distanceDisplay;

    /// <summary>
    /// When this is set, DEBUG_INPUT replaces the sensor reading, with x used as left-right and y
    /// as up-down.
    /// </summary>
    public bool UesDebugData = false;
    public Vector2 DEBUG_INPUT = new Vector2(50, 50);
    public Vector2[] GoalRobotPoints;
    public Vector2 pointOffset = new Vector2(10, 10);
    public bool Active = false;

    public bool initialized = false;
    public Transform theInsetcam;

    public int index = -1;

    /// <summary>
    /// Clearing Active ends ReconUpdate at its next loop check. Gaze is switched back on so the
    /// caster is not left disabled.
    /// </summary>
    void OnDisable() {
        // Just in case it gets turned off with logic running.
        Active = false;
        if (Caster != null) {
            Caster.IsGazeActive = true;
        }
    }

    /// <summary>
    /// Returns early if the gaze object or the distance display is missing. That leaves initialized
    /// false, so the next activation tries again.
    /// </summary>
    private void SetUp() {
        Debug.Log(" RECON SET UP START!!!!!!");
        if (MAL == null)
        {
            MAL = GetComponent<MicroActionLogic>();
        }
        if (null == gazeObject) {
            gazeObject = GetComponentInChildren<GazeObject>();
            if (null == gazeObject) {
                Debug.LogError("Can't initialize TrueRecon without a child Gazeobject.");
                return;
            }
        }
        gaseTarget = gazeObject.gameObject.GetComponent<GazeMicroActionTarget>();
        gaseTarget.isTargetable = false;
        if (null == distanceDisplay) {
            distanceDisplay = FindObjectOfType<GazeDistanceDisplay>();
            if (null == distanceDisplay) {
                Debug.LogError("Can't initialize TrueRecon without a GazeDistanceDisplay on the inset camera.");
                return;
            }
        }
        theInsetcam = TrooperLook.InsetCam;
        Caster = theInsetcam.GetComponent<GazeCaster>();
        initialized = true;
    }

    public void ActivateTrueRecon(int quadrant = 0) {
        Debug.Log(" RECON Activate!!!!!!");
        if (!initialized) {
            SetUp();
        }

        // One goal point is chosen per activation and used for the whole run.
        index = Random.Range(0, GoalRobotPoints.Length);
        Active = true;
        MAL.SetUp();
        StartCoroutine(ReconUpdate());
    }

    IEnumerator ReconUpdate() {
        while (Active) {
			VideoService.SensorData sd;
			sd = VideoService.Sensors ();

            if (theInsetcam == null) {
                theInsetcam = TrooperLook.InsetCam;
            }

            if (Caster == null) {
                //if reset, insetcam is not set.
                Caster = FindObjectOfType<GazeCaster>();
            }


            gazeObject.transform.position = theInsetcam.transform.position + theInsetcam.transform.forward * 3;

            int UD = 50;
            int LR = 50;
            if (!UesDebugData) {
                UD = sd.motor_up_down;
                LR = sd.motor_left_right;
            } else {
                UD = (int)DEBUG_INPUT.y;
                LR = (int)DEBUG_INPUT.x;
            }

            int XChange = (int) GoalRobotPoints[index].x - LR; //50 center offset
            int YChange = (int) GoalRobotPoints[index].y - UD; //minus for correct responds

            // For example, goal (70, 30) with readings LR 62 and UD 35 gives changes of 8 and -5.
            // Both are within an offset of (10, 10), so the target becomes gazeable.
            if (Mathf.Abs(XChange) <= pointOffset.x && Mathf.Abs(YChange) <= pointOffset.y) {
                gaseTarget.isTargetable = true;
                gaseTarget.FORCE_UPDATE = true;
                Caster.IsGazeActive = true;
                if (gaseTarget.fired) {
                    gaseTarget.gameObject.SetActive(false);
                    yield break;
                    //gameobject needs to be off or reset, otherwise, it will be bouncing the gaze on/off.
                }
            } else {
                gaseTarget.isTargetable = false;
                Caster.IsGazeActive = false;
                // GazeExit runs only on the frame the target leaves range, because FORCE_UPDATE is
                // cleared right here.
                if (gaseTarget.FORCE_UPDATE) {
                    gaseTarget.FORCE_UPDATE = false;
                    gaseTarget.GazeExit();
                }
            }
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// The inspector toggle Fire starts a run and then clears itself.
    /// </summary>
    void Update() {

        if (Fire) {
            Fire = false;
            ActivateTrueRecon();
        }
    }

    /// <summary>
    /// Only hides the distance display. Active and the coroutine are left as they are.
    /// </summary>
    public void DeactivateTrueRecon() {
        distanceDisplay.SetVisible(false);
    }

    private enum TrueReconQuadrant {
        OVERRIDE = -1,
        First,
        Second,
        Third,
        Fourth
    }
}
