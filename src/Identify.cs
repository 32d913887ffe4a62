/*
 * Runs a timing mini-game in which four segments each slide from a start point toward a goal and
 * back, shrinking from MaxScale to 1 as they approach, and a press locks them in near the goal.
 * Start wires up MicroActionLogic, and IDSetUp draws per-segment timings from SegmentBaseline for
 * the current difficulty. Update drives each segment's timer and the MoveSegment phase cycle,
 * while Pressed scores and freezes segments. Once all four are locked, the right button is rebound
 * so the next press runs IDCleanUp.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class Identify : MonoBehaviour
{

    /// <summary>
    /// Inspector-tuned ranges for each timing: a value is drawn at random between its Min and Max,
    /// with both bounds shifted by the difficulty value times the matching LevelAdjustment.
    /// </summary>
    [System.Serializable]
    public class SegmentBaseline
    {
        [Header("Start Delay Settings")]
        public float StartDelayMin;
        public float StartDelayMax;
        public float StartDelayLevelAdjustment;
        [Header("Breath Delay Settings")]
        public float BreathDelayMin;
        public float BreathDelayMax;
        public float BreathDelayLevelAdjustment;
        [Header("Goal Breath Delay Settings")]
        public float GoalBreathDelayMin;
        public float GoalBreathDelayMax;
        public float GoalBreathDelayLevelAdjustment;
        [Header("Going Movement Time Settings")]
        public float GoingTimeMin;
        public float GoingTimeMax;
        public float GoingTimeLevelAdjustment;
        [Header("Coming Movement Time Settings")]
        public float ComingTimeMin;
        public float ComingTimeMax;
        public float ComingTimeLevelAdjustment;
        [Header("SET ALL SEGMENTs the same at or beneath Level")]
        [Range(0,9)]public int setAllLevelCap = 3;
        [Header("Universal Stats - Dont touch")]
        public float MaxScale = 2;
        public float FallOffDistance = 100;

        /// <summary>
        /// Both bounds shift by the same amount, so the width of the range stays Max − Min.
        /// Example: Min 1, Max 2, adjustment 0.5 and difficulty 3 give a draw in [2.5, 3.5]. The
        /// other four Return methods follow the same rule with their own fields.
        /// </summary>
        private float ReturnStartDelay(float DiffacultyLevel)
        {
            float Max = StartDelayMax + (DiffacultyLevel * StartDelayLevelAdjustment);
            float Min = StartDelayMin + (DiffacultyLevel * StartDelayLevelAdjustment);
            return UnityEngine.Random.Range(Min, Max);
        }

        private float ReturnBreathDelay(float DiffacultyLevel)
        {
            float Max = BreathDelayMax + (DiffacultyLevel * BreathDelayLevelAdjustment);
            float Min = BreathDelayMin + (DiffacultyLevel * BreathDelayLevelAdjustment);
            return UnityEngine.Random.Range(Min, Max);
        }
        private float ReturnComingTime(float DiffacultyLevel)
        {
            float Max = ComingTimeMax + (DiffacultyLevel * ComingTimeLevelAdjustment);
            float Min = ComingTimeMin + (DiffacultyLevel * ComingTimeLevelAdjustment);
            return UnityEngine.Random.Range(Min, Max);
        }
        private float ReturnGoalBreathDelay(float DiffacultyLevel)
        {
            float Max = GoalBreathDelayMax + (DiffacultyLevel * GoalBreathDelayLevelAdjustment);
            float Min = GoalBreathDelayMin + (DiffacultyLevel * GoalBreathDelayLevelAdjustment);
            return UnityEngine.Random.Range(Min, Max);
        }
        private float ReturnGoingTime(float DiffacultyLevel)
        {
            float Max = GoingTimeMax + (DiffacultyLevel * GoingTimeLevelAdjustment);
            float Min = GoingTimeMin + (DiffacultyLevel * GoingTimeLevelAdjustment);
            return UnityEngine.Random.Range(Min, Max);
        }
        /// <summary>
        /// Maps level to DifficultyLevel = 5 − level, so level 2 gives 3 and level 7 gives −2; with
        /// positive adjustments, lower levels get longer timings. Always returns four entries, each
        /// carrying the shared MaxScale and FallOffDistance.
        /// </summary>
        public SegmentInfo[] ReturnSegmentInfos(int level)
        {
            int DifficultyLevel = 5 - level;

            SegmentInfo[] infos = new SegmentInfo[4];
            SegmentInfo temp = new SegmentInfo();

            temp.MaxScale = MaxScale;
            temp.FallOffDistance = FallOffDistance;

            // At or under setAllLevelCap, one set of draws is made and, since SegmentInfo is a
            // struct, four identical copies are stored, so all segments run on the same timings.
            if (level <= setAllLevelCap)
            {
                temp.StartDelay = ReturnStartDelay(DifficultyLevel);
                temp.BreathDelay = ReturnBreathDelay(DifficultyLevel);
                temp.BreathDelayGoal = ReturnGoalBreathDelay(DifficultyLevel);
                temp.GoingTime = ReturnGoingTime(DifficultyLevel);
                temp.ComingTime = ReturnComingTime(DifficultyLevel);

                infos[0] = temp;
                infos[1] = temp;
                infos[2] = temp;
                infos[3] = temp;
            }
            else
            {
                // Above the cap, each pass redraws every timing before storing, and the struct
                // assignment copies temp, so each segment gets its own values even though temp is
                // reused.
                for (int i = 0; i < infos.Length; i++)
                {
                    temp.StartDelay = ReturnStartDelay(DifficultyLevel);
                    temp.BreathDelay = ReturnBreathDelay(DifficultyLevel);
                    temp.BreathDelayGoal = ReturnGoalBreathDelay(DifficultyLevel);
                    temp.GoingTime = ReturnGoingTime(DifficultyLevel);
                    temp.ComingTime = ReturnComingTime(DifficultyLevel);
                    infos[i] = temp;
                }
            }
            return infos;
        }




    }

    


    /// <summary>
    /// Per-segment timings plus run-time state; the hidden fields are driven by Update and
    /// MoveSegment, and the rest come from ReturnSegmentInfos.
    /// </summary>
    [Serializable]
    public struct SegmentInfo
    {
        /// <summary>
        /// Seconds since the current phase began; it is reset to 0 at every phase change.
        /// </summary>
        [HideInInspector] public float Timer;
        [HideInInspector] public bool Started;
        [HideInInspector] public bool Going;
        [HideInInspector] public bool Coming;
        [HideInInspector] public bool Breathing;
        [Header("Delay Timers")]
        public float StartDelay;
        public float BreathDelay;
        public float BreathDelayGoal;
        [Header("Movement Times")]
        public float GoingTime;
        public float ComingTime;
        [Header("Max Scale > 1")]
        public float MaxScale;
        [Header("Max distance From Center Point")]
        public float FallOffDistance;
    }
    public SegmentBaseline MicroGameSettings;
    private ObjectiveInfo TilesOBJInfo;
    private SegmentInfo TLSegInfo;
    private SegmentInfo TRSegInfo;
    private SegmentInfo BLSegInfo;
    private SegmentInfo BRSegInfo;

    private int difficulty;
    /// <summary>
    /// Index 0–3 is TL, TR, BL, BR here, in the Infos array and in Pressed. A press that locks a
    /// segment clears its flag, which stops both its movement and any further scoring of it.
    /// </summary>
    private bool[] SegmentsUnlocked = new bool[] { true, true, true, true };

    public int BestIDPercent = 90;
    public int GoodIDPercent = 75;
    public int OkayIDPercent = 60;

    /// <summary>
    /// Sum of the per-segment scores from Pressed, each between 0 and 25, compared with
    /// OkayIDPercent to decide success.
    /// </summary>
    public int FinalPercent;
    private MicroActionLogic MAL;
    public GameObject Root;


    public Transform segBL;
    public Transform segBR;
    public Transform segTL;
    public Transform segTR;
    public Transform segBLcopy;
    public Transform segBRcopy;
    public Transform segTLcopy;
    public Transform segTRcopy;

    public Text TLPercentText;
    public Text TRPercentText;
    public Text BLPercentText;
    public Text BRPercentText;
    public Text FullPercentText;
    public Text TargetIDPercentText;

    /// <summary>
    /// Start and goal points are local positions; each segment lerps between its pair, and Pressed
    /// scores by distance to the goal.
    /// </summary>
    public Vector2 TLStart = new Vector2(-825, 374);
    public Vector2 TLGoal = new Vector2(-50, 50);
    public Vector2 TRStart = new Vector2(794, 374);
    public Vector2 TRGoal = new Vector2(50, 50);
    public Vector2 BLStart = new Vector2(-827, -383);
    public Vector2 BLGoal = new Vector2(-50, -50);
    public Vector2 BRStart = new Vector2(794, -383);
    public Vector2 BRGoal = new Vector2(50, -50);

    [Header("Results Images")]
    public Sprite FailedImage;
    public Sprite SuccessImage;
    [Header("Results Text")]
    public Color FailColor = Color.red;


    /// <summary>
    /// Holds a transform's local position, rotation and scale so they can be applied to another
    /// transform; Pressed uses it to give each copy the local pose its moving segment had at the
    /// press.
    /// </summary>
    public class TransCopy
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale;

        public void copy(Transform t)
        {
            position = t.localPosition;
            rotation = t.localRotation;
            localScale = t.localScale;
        }

        public void set(Transform t)
        {
            t.localPosition = position;
            t.localRotation = rotation;
            t.localScale = localScale;
        }
    }

    TransCopy bl = new TransCopy();
    TransCopy br = new TransCopy();
    TransCopy tl = new TransCopy();
    TransCopy tr = new TransCopy();
    [Header("MISC")]
    public bool Finished = false;
    public bool Started = false;


    /// <summary>
    /// Difficulty must be read before IDSetUp draws the timings. The handlers are attached after
    /// IDSetUp has loaded the segment state that Pressed reads.
    /// </summary>
    private void Start()
    {
        if (MAL == null)
            MAL = GetComponent<MicroActionLogic>();
        MAL.SetUp();
        difficulty = MAL.Difficulty;
        IDSetUp();
        MAL.RightInputButton += Pressed;
        MAL.QuitInputButton += Quit;
    }

    /// <summary>
    /// Runs only while Started is set and the round is not finished. Each segment's timer counts
    /// up, and when it first reaches StartDelay the segment is marked Started and Going with its
    /// timer reset. Before that, none of the phase flags is set, so MoveSegment leaves it still;
    /// with StartDelay 1.5 it waits 1.5 s before its first approach.
    /// </summary>
    private void Update()
    {
        if (Started && !Finished)
        {
            TLSegInfo.Timer += Time.deltaTime;
            TRSegInfo.Timer += Time.deltaTime;
            BLSegInfo.Timer += Time.deltaTime;
            BRSegInfo.Timer += Time.deltaTime;

            if (TLSegInfo.Timer >= TLSegInfo.StartDelay && !TLSegInfo.Started)
            {
                TLSegInfo.Started = true;
                TLSegInfo.Going = true;
                TLSegInfo.Coming = false;
                TLSegInfo.Breathing = false;
                TLSegInfo.Timer = 0;
            }
            if (TRSegInfo.Timer >= TRSegInfo.StartDelay && !TRSegInfo.Started)
            {
                TRSegInfo.Started = true;
                TRSegInfo.Going = true;
                TRSegInfo.Coming = false;
                TRSegInfo.Breathing = false;
                TRSegInfo.Timer = 0;
            }
            if (BLSegInfo.Timer >= BLSegInfo.StartDelay && !BLSegInfo.Started)
            {
                BLSegInfo.Started = true;
                BLSegInfo.Going = true;
                BLSegInfo.Coming = false;
                BLSegInfo.Breathing = false;
                BLSegInfo.Timer = 0;
            }
            if (BRSegInfo.Timer >= BRSegInfo.StartDelay && !BRSegInfo.Started)
            {
                BRSegInfo.Started = true;
                BRSegInfo.Going = true;
                BRSegInfo.Coming = false;
                BRSegInfo.Breathing = false;
                BRSegInfo.Timer = 0;
            }

            // Locked segments are skipped, so they stay where the press caught them, and their
            // copy is shown instead.
            if (SegmentsUnlocked[0])
                MoveSegment(ref TLSegInfo, ref segTL, TLStart, TLGoal);
            if (SegmentsUnlocked[1])
                MoveSegment(ref TRSegInfo, ref segTR, TRStart, TRGoal);
            if (SegmentsUnlocked[2])
                MoveSegment(ref BLSegInfo, ref segBL, BLStart, BLGoal);
            if (SegmentsUnlocked[3])
                MoveSegment(ref BRSegInfo, ref segBR, BRStart, BRGoal);
        }
    }

    /// <summary>
    /// A phase cycle kept by three flags: approach (Going), pause at the goal (Going with
    /// Breathing, for BreathDelayGoal), return (Coming), pause at the start (Coming with Breathing,
    /// for BreathDelay), then approach again. Timer is reset at every change, and Vector2.Lerp
    /// clamps its fraction, so a frame that overshoots a phase lands exactly on the end point.
    /// SegInfo is passed by ref so flag and timer changes reach the caller's field.
    /// </summary>
    private void MoveSegment(ref SegmentInfo SegInfo, ref Transform Seg, Vector2 Start, Vector3 Goal)
    {
        if (SegInfo.Going && !SegInfo.Breathing)
        {
            if (SegInfo.Started)
            {
                // Example: GoingTime 2 and Timer 0.5 put the segment a quarter of the way to the
                // goal, with its scale a quarter of the way from MaxScale down to 1.
                Seg.localPosition = Vector2.Lerp(Start, Goal, (SegInfo.Timer) / SegInfo.GoingTime);
                Seg.localScale = Vector2.Lerp(Vector3.one * SegInfo.MaxScale, Vector3.one, (SegInfo.Timer) / SegInfo.GoingTime);

                if (SegInfo.Timer >= SegInfo.GoingTime)
                {
                    SegInfo.Timer = 0;
                    // Going stays true on entering the pause, so the Breathing branch knows to
                    // wait for BreathDelayGoal.
                    SegInfo.Going = true;
                    SegInfo.Coming = false;
                    SegInfo.Breathing = true;
                }
            }
        }
        else if (SegInfo.Coming && !SegInfo.Breathing)
        {
            // The return leg mirrors the approach: from goal back to start over ComingTime, with
            // scale growing back to MaxScale.
            Seg.localPosition = Vector2.Lerp(Goal, Start, (SegInfo.Timer) / SegInfo.ComingTime);
            Seg.localScale = Vector2.Lerp(Vector3.one, Vector3.one * SegInfo.MaxScale, (SegInfo.Timer) / SegInfo.ComingTime);
            if (SegInfo.Timer >= SegInfo.ComingTime)
            {
                SegInfo.Timer = 0;
                SegInfo.Going = false;
                SegInfo.Coming = true;
                SegInfo.Breathing = true;
            }
        }
        else if (SegInfo.Breathing)
        {
            // Going tells which end the segment is resting at: true means the goal, after which it
            // returns; false means the start, after which it approaches again.
            if (SegInfo.Going)
            {
                if (SegInfo.Timer >= SegInfo.BreathDelayGoal)
                {
                    SegInfo.Timer = 0;
                    SegInfo.Going = false;
                    SegInfo.Coming = true;
                    SegInfo.Breathing = false;
                }
            }
            else
            {
                if (SegInfo.Timer >= SegInfo.BreathDelay)
                {
                    SegInfo.Timer = 0;
                    SegInfo.Going = true;
                    SegInfo.Coming = false;
                    SegInfo.Breathing = false;
                }
            }
        }
    }

    /// <summary>
    /// Bound to MAL.RightInputButton. One press checks every still-unlocked segment, so it may lock
    /// none, several or all of them. A segment farther than FallOffDistance from its goal keeps
    /// moving and can be caught on a later press.
    /// </summary>
    void Pressed()
    {

        if (Started && !Finished)
        {
            float distance = 0;
            // Block TL
            if (SegmentsUnlocked[0])
            {
                distance = Vector2.Distance(segTL.localPosition, TLGoal);
                Debug.Log("TL Distance = " + distance);
                if (distance < TLSegInfo.FallOffDistance)
                {
                    // Clearing the flag first keeps this segment out of Update's movement and out
                    // of scoring on later presses.
                    SegmentsUnlocked[0] = false;
                    tl.copy(segTL);

                    // Score is 25 × (1 − distance / FallOffDistance), rounded. With
                    // FallOffDistance 100, a distance of 20 gives round(−0.8 × −25) = 20, a
                    // dead-on hit gives 25, and a distance just under the limit gives 0. The other
                    // three blocks apply the same rule.
                    int percentage = Mathf.RoundToInt(((distance - TLSegInfo.FallOffDistance) / TLSegInfo.FallOffDistance) * -25);
                    FinalPercent += percentage;
                    Debug.Log("segTL Percentage is " + percentage);
                    segTL.gameObject.SetActive(false);
                    segTLcopy.gameObject.SetActive(true);
                    tl.set(segTLcopy);

                    TLPercentText.gameObject.SetActive(true);
                    TLPercentText.text = percentage.ToString() + "%";
                }
            }
            // Block TR
            if (SegmentsUnlocked[1])
            {
                distance = Vector2.Distance(segTR.localPosition, TRGoal);
                Debug.Log("TR Distance = " + distance);
                if (distance < TRSegInfo.FallOffDistance)
                {
                    SegmentsUnlocked[1] = false;
                    tr.copy(segTR);
                    int percentage = Mathf.RoundToInt(((distance - TRSegInfo.FallOffDistance) / TRSegInfo.FallOffDistance) * -25);
                    FinalPercent += percentage;
                    Debug.Log("segTR Percentage is " + percentage);
                    segTR.gameObject.SetActive(false);
                    segTRcopy.gameObject.SetActive(true);
                    tr.set(segTRcopy);
                    TRPercentText.gameObject.SetActive(true);
                    TRPercentText.text = percentage.ToString() + "%";
                }
            }
            // Block BL
            if (SegmentsUnlocked[2])
            {
                distance = Vector2.Distance(segBL.localPosition, BLGoal);
                Debug.Log("BL Distance = " + distance);
                if (distance < BLSegInfo.FallOffDistance)
                {
                    SegmentsUnlocked[2] = false;
                    bl.copy(segBL);
                    int percentage = Mathf.RoundToInt(((distance - BLSegInfo.FallOffDistance) / BLSegInfo.FallOffDistance) * -25);
                    FinalPercent += percentage;
                    Debug.Log("segBL Percentage is " + percentage);
                    segBL.gameObject.SetActive(false);
                    segBLcopy.gameObject.SetActive(true);
                    bl.set(segBLcopy);
                    BLPercentText.gameObject.SetActive(true);
                    BLPercentText.text = percentage.ToString() + "%";
                }
            }
            // Block BR
            if (SegmentsUnlocked[3])
            {
                distance = Vector2.Distance(segBR.localPosition, BRGoal);
                Debug.Log("BR Distance = " + distance);
                if (distance < BRSegInfo.FallOffDistance)
                {
                    SegmentsUnlocked[3] = false;
                    br.copy(segBR);
                    int percentage = Mathf.RoundToInt(((distance - BRSegInfo.FallOffDistance) / BRSegInfo.FallOffDistance) * -25);
                    FinalPercent += percentage;
                    Debug.Log("segBR Percentage is " + percentage);
                    segBR.gameObject.SetActive(false);
                    segBRcopy.gameObject.SetActive(true);
                    br.set(segBRcopy);
                    BRPercentText.gameObject.SetActive(true);
                    BRPercentText.text = percentage.ToString() + "%";
                }
            }
            // The round ends only when all four are locked. Finished stops Update and further
            // scoring, and assigning RightInputButton rather than adding to it drops Pressed, so
            // the next press goes to IDCleanUp.
            if (!SegmentsUnlocked[0] && !SegmentsUnlocked[1] && !SegmentsUnlocked[2] && !SegmentsUnlocked[3])
            {
                BlingMaster.StopBling("target_rotation");
                BlingMaster.PlayBling("identify_tapped");

                Finished = true;
                MAL.RightInputButton = null;
                MAL.RightInputButton += IDCleanUp;
                Debug.Log("ID Calling ToggelGaze (1)");
                MAL.ToggleGazeButtonState(1);
                TargetIDPercentText.gameObject.SetActive(true);

                // With the default threshold of 60 and at most 25 per segment, success needs an
                // average of at least 15 per segment.
                if (FinalPercent >= OkayIDPercent)
                {
                    TilesOBJInfo = MAL.MAC.ActiveTileInfo.myObjInfo;
                    TargetIDPercentText.text = "TARGET_IDENTIFIED";
                    FullPercentText.gameObject.SetActive(true);
                    FullPercentText.text = FinalPercent.ToString() + " %";
                    RobotDeviceCommand.Speak("SWS_MM_order_identify_success_01", false);
                    MAL.ActionSuccess = true;
                }
                else
                {
                    MAL.ActionSuccess = false;
                    TargetIDPercentText.color = FailColor;
                    TargetIDPercentText.text = "TARGET_NOTIDENTIFIED";
                    FullPercentText.gameObject.SetActive(true);
                    FullPercentText.text = FinalPercent.ToString() + " %";
                    FullPercentText.color = FailColor;
                    TRPercentText.color = FailColor;
                    TLPercentText.color = FailColor;
                    BLPercentText.color = FailColor;
                    BRPercentText.color = FailColor;
                }
            }
        }

    }

    /// <summary>
    /// Called from Start and public. Setting Started lets Update and Pressed work; the four copies
    /// are hidden and fresh timings are loaded. Each segment's own Started flag is cleared so its
    /// StartDelay countdown runs before it moves.
    /// </summary>
    public void IDSetUp()
    {
        Started = true;
        BlingMaster.PlayBling("ID_ON");
        BlingMaster.PlayBling("alpha_interlace");
        BlingMaster.PlayBling("target_rotation");

        // The Selecter Boxes are all set inactive until their slot starts
        segBLcopy.gameObject.SetActive(false);
        segBRcopy.gameObject.SetActive(false);
        segTLcopy.gameObject.SetActive(false);
        segTRcopy.gameObject.SetActive(false);

        SegmentInfo[] Infos = MicroGameSettings.ReturnSegmentInfos(difficulty);

        TLSegInfo = Infos[0];
        TRSegInfo = Infos[1];
        BLSegInfo = Infos[2];
        BRSegInfo = Infos[3];
        TLSegInfo.Started = false;
        TRSegInfo.Started = false;
        BLSegInfo.Started = false;
        BRSegInfo.Started = false;


    }
    /// <summary>
    /// Bound to MAL.QuitInputButton. Clearing Started stops Update and Pressed, and the action is
    /// reported as failed before MAL.CleanUp is called.
    /// </summary>
    public void Quit()
    {
        BlingMaster.StopBling("target_rotation");
        SoundService.Stop("TargetingComputer");
        Started = false;
        MAL.ActionSuccess = false;
        TileInfo TI = MAL.MAC.ActiveTileInfo;
        MAL.CleanUp();
    }
    /// <summary>
    /// Reached through the RightInputButton rebinding made when the round finishes. It calls
    /// MAL.CleanUp without changing ActionSuccess, which Pressed has already set.
    /// </summary>
    public void IDCleanUp()
    {
        TileInfo TI = MAL.MAC.ActiveTileInfo;
        MAL.CleanUp();
    }
}
