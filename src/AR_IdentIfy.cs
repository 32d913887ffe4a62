/*
 * A tap-timing game on an AR marker: once activated, a ball circles a track, and each tap compares
 * the ball's local Y angle with a threshold taken from the current fill of a ring image. A hit
 * raises the fill and a miss lowers it. Reaching full fill calls the registered callback, reverses
 * the ring animations and disables this object, and OnDisable then shows the registered target
 * again. Reaching zero reverses the animations and leaves the game ready for a later tap to
 * restart through Display. Help dialogs open on gaze, and checkHelp checks every frame whether to
 * dismiss them.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;


public class AR_IdentIfy : MonoBehaviour, IGazeable
{

    /// <summary>
    /// Initial fill when the game starts. With 20, the fillAmount is 0.2 and the first angle
    /// threshold is 0.2 * 360 = 72 degrees.
    /// </summary>
    [Range(0, 100)]
    public float StartFillPercent = 20;

    /// <summary>
    /// The same step is added on a hit and subtracted on a miss.
    /// </summary>
    [Range(0, 100)]
    public float increaseFillPercent = 20;


    /// <summary>
    /// Kept hidden while this game is active and shown again from OnDisable.
    /// </summary>
    GameObject Target;

    public bool Fire;

    /// <summary>
    /// Threshold in degrees that the ball must reach or pass for a tap to count as a hit. It equals
    /// fill * 360.
    /// </summary>
    public float BallGoalMinAngle;
    /// <summary>
    /// Copy of the ball's current local Y angle, refreshed every active frame.
    /// </summary>
    public float BallAngle;

    public enum SoundIndex
    {
        ACTIVATE = 0,
        HIT,
        MISS,
        POPUP,
        LAND
    }

    public bool Active;   // are we active or visible

    public bool Completed;  // have we completed our task
    /// <summary>
    /// Set after a failure so that Display reuses the ring and text objects already moved into the
    /// world canvas instead of adding them again.
    /// </summary>
    bool failed;   // have we failed

    //containers
    public Transform Marker;
    public GameObject LowerRing;
    public GameObject OuterRing;
    public GameObject InnerFillRing;
    public GameObject PercentageText;

    //rot val we use to pass the initial rotation to our stuff

    public float RotSpeed = 60;  // sppd we rotate the ball on the track
    public float Yoffset = 0.33f; // height from the ground

    public Transform BallAnchor;

    public Image GoalFillImage;
    /// <summary>
    /// The random yaw picked in Start, used to orient every object placed in the world canvas.
    /// </summary>
    Quaternion StartROT;    // the rotation we are showing at when we appear


    System.Action<bool> completed_callback;

    //sound
    public COREAudioPlayer audioPlayer;

    /// <summary>
    /// A single help target is reused for both dialogs. A help_id of 0 means no dialog is showing.
    /// </summary>
    HelpService.Target helptarget = new HelpService.Target();
    public HelpDialog help0;
    public HelpDialog help1;
    uint help_id = 0;
    /// <summary>
    /// Time of the most recent gaze, which checkHelp uses to time out the help shown while the game
    /// is inactive.
    /// </summary>
    float last_gaze = 0;

    void Start()
    {
        //hide the ball
        BallAnchor.GetComponentInChildren<MeshRenderer>().enabled = false;

        //rotate the whlole thing randomly on the marker
        Quaternion currROT = transform.rotation = Quaternion.Euler(transform.eulerAngles.x, UnityEngine.Random.Range(0, 359.9f), transform.eulerAngles.z);
        // Keeps the random yaw for later placements.
        StartROT = currROT;


        // WorldCanvasService.Add hands back the object to use, so the field is overwritten with it
        // and later code works on the returned instance.
        LowerRing = WorldCanvasService.Add(LowerRing, this.transform.position, StartROT * LowerRing.transform.rotation);
        LowerRing.transform.localScale = this.transform.lossyScale;
    }


    void OnDisable()
    {
        //show the target again
        if (Target != null) { Target.SetActive(true); }

    }

    /// <summary>
    /// Dismisses open help in two cases: while inactive, after more than 2 seconds without a gaze
    /// or when the help service is off; while active, only when the help service is off.
    /// </summary>
    void checkHelp()
    {
        bool hide = false;
        if (help_id > 0)
        {
            if (!Active)
            {
                if (Time.time - last_gaze > 2 || !HelpService.Activated)
                    hide = true;
            }
            else
            {
                if (!HelpService.Activated)
                    hide = true;
            }
        }
        if (hide)
        {
            hideHelp();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs even while inactive, so gaze help can time out before the game starts.
        checkHelp();
        if (!Active) { return; }                 // end if not active
        // Turns at RotSpeed degrees per second. At 60, one lap takes 6 seconds.
        BallAnchor.Rotate(BallAnchor.up, RotSpeed * Time.deltaTime);
        // localEulerAngles.y lies in the range 0 to under 360, which is the scale BallGoalMinAngle
        // is measured on.
        BallAngle = BallAnchor.localEulerAngles.y;
    }


    //get a refence to our target
    public void RegistorTarget(GameObject _Target)
    {
        Target = _Target;
        // The target is hidden only if this game is currently active. Otherwise it stays visible.
        if (gameObject.activeSelf) { Target.SetActive(false); }
    }


    public void play_sound(SoundIndex index)
    {
        // The SoundIndex value, 0 to 4, is passed straight through as the clip index.
        audioPlayer.Play((int)index);
    }

    void hideHelp()
    {
        if (help_id > 0)
        {
            HelpService.Dismiss(help_id);
            help_id = 0;
        }
    }
    void showHelp1()
    {
        helptarget.dialog = help1;
        help_id = HelpService.HelpMe(helptarget);
    }

    //catch touch up
    public void Tapped()
    {
        // The first tap while inactive starts the game. Taps while active score. Once Completed,
        // taps do nothing.
        if (!Completed && !Active)
        {
            Display();
        }
        else if (!Completed)
        {

            hideHelp();

            IncreaseGoalArea(BallCheck());

            // The exact comparisons with 1 and 0 work because IncreaseGoalArea clamps the fill to
            // those ends.
            if (GoalFillImage.fillAmount == 1) { actionComplete(); }
            if (GoalFillImage.fillAmount == 0) { actionFail(); }
        }

    }


    public void completed(System.Action<bool> cb)
    {
        completed_callback = cb;
    }


    /// <summary>
    /// Marks the game complete and notifies the callback with true before hiding anything.
    /// </summary>
    void actionComplete()
    {
        //pass a bool value to callback indicating right or wrong
        Active = false;
        Completed = true;

        if (completed_callback != null)
            completed_callback(true);


        //hide us
        LowerRing.SetActive(false);
        OuterRing.GetComponent<CORE_LerpHelperBase>().Reverse();
        InnerFillRing.GetComponent<CORE_LerpHelperBase>().Reverse();
        PercentageText.GetComponent<CORE_LerpHelperBase>().Reverse();

        //enable the target
        if (Target != null)
        {
            CORE_LerpHelperBase helper = Target.GetComponent<CORE_LerpHelperBase>();
            if (helper != null)
            {
                // Set before the target is enabled, so its lerp plays when OnDisable switches it
                // back on.
                Target.GetComponent<CORE_LerpHelperBase>().PlayOnEnable = true;
            }
        }

        // Deactivating triggers OnDisable, which shows the target again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Completed stays false, so the next tap goes back through Display and restarts the game.
    /// </summary>
    void actionFail()
    {
        Active = false;
        Completed = false;
        failed = true;

        //hidetheball
        BallAnchor.GetComponentInChildren<MeshRenderer>().enabled = false;

        // Resets the marker's scale that Display flattened before reversing its lerp.
        Marker.localScale = Vector3.one;
        this.Marker.GetComponent<CORE_LerpHelperBase>().Reverse();
        OuterRing.GetComponent<CORE_LerpHelperBase>().Reverse();
        InnerFillRing.GetComponent<CORE_LerpHelperBase>().Reverse();
        PercentageText.GetComponent<CORE_LerpHelperBase>().Reverse();
    }


    //see if the ball is enough to increase the amount
    bool BallCheck()
    {
        // A hit needs the angle at or past the threshold. With a fill of 0.4, the ball must be at
        // 144 degrees or more.
        return BallAnchor.localEulerAngles.y >= BallGoalMinAngle;
    }


    //add or take away from the proour
    void IncreaseGoalArea(bool increase)
    {
        if (increase)
        {
            play_sound(SoundIndex.HIT);
            // The percent becomes a fraction: 0.2 plus a step of 20 gives 0.4. The result is
            // capped at 1.
            GoalFillImage.fillAmount += increaseFillPercent / 100;
            if (GoalFillImage.fillAmount > 1) { GoalFillImage.fillAmount = 1; }
        }
        else
        {
            play_sound(SoundIndex.MISS);
            GoalFillImage.fillAmount -= increaseFillPercent / 100;
            // Anything below 0.01 snaps to 0, so a tiny leftover from repeated float steps still
            // counts as a failure in Tapped.
            if (GoalFillImage.fillAmount < 0.01f) { GoalFillImage.fillAmount = 0; }
        }

        PercentageText.GetComponent<Text>().text = (GoalFillImage.fillAmount * 100).ToString() + "%";

        // Recomputes the threshold from the new fill, for example 0.6 * 360 = 216 degrees.
        BallGoalMinAngle = GoalFillImage.fillAmount * 2f * Mathf.PI * Mathf.Rad2Deg;

    }

    //we were touched so we start the test
    void Display()
    {
        // Starts the game, either on the first tap or after a failure.
        Active = true;

        //show the ball again
        BallAnchor.GetComponentInChildren<MeshRenderer>().enabled = true;

        //start the shrink ring animation
        Marker.GetComponentInChildren<RotateHelper>().Stop(true);

        // Flattens the marker's scale to (1, 1, 0) before its lerp plays the shrink ring effect.
        Marker.localScale = Vector3.right + Vector3.up;
        this.Marker.GetComponent<CORE_LerpHelperBase>().Play(true);


        if(!failed)
        { 
            // Placed at this object's position plus the text's own position converted by this
            // transform, and oriented by the random yaw.
            PercentageText =  WorldCanvasService.Add(PercentageText, this.transform.position + this.transform.TransformVector(PercentageText.transform.position), StartROT *  PercentageText.transform.rotation);
            PercentageText.GetComponent<CORE_LerpHelperBase>().SetStartiggScale(PercentageText.transform.lossyScale * this.transform.lossyScale.x);
        }

        PercentageText.transform.GetComponent<CORE_LerpHelperBase>().Play(true);
        PercentageText.GetComponent<Text>().text = StartFillPercent.ToString() + "%";


        if (!failed)
        {
            InnerFillRing = WorldCanvasService.Add(InnerFillRing, this.transform.position + transform.TransformVector(transform.up * Yoffset), StartROT * InnerFillRing.transform.rotation);
            InnerFillRing.GetComponent<CORE_LerpHelperBase>().SetStartiggScale(transform.lossyScale);
        }

        InnerFillRing.transform.GetComponent<CORE_LerpHelperBase>().Play(true);

        if (!failed)
        {
            OuterRing = WorldCanvasService.Add(OuterRing, this.transform.position + transform.TransformVector(transform.up * Yoffset), StartROT * OuterRing.transform.rotation);
            OuterRing.GetComponent<CORE_LerpHelperBase>().SetStartiggScale(transform.lossyScale);
        }

        OuterRing.transform.GetComponent<CORE_LerpHelperBase>().Play(true);


        // Read after InnerFillRing may have been replaced, so the fill image is the one on the
        // placed instance.
        GoalFillImage = InnerFillRing.GetComponent<Image>();
        GoalFillImage.fillAmount = StartFillPercent / 100;

        // Same formula as in IncreaseGoalArea. A StartFillPercent of 20 gives 72 degrees.
        BallGoalMinAngle = (StartFillPercent / 100) * 2f * Mathf.PI * Mathf.Rad2Deg;

        play_sound(SoundIndex.ACTIVATE);
    }

    public void Gazed()
    {
        // Shows the first help dialog only when none is open, the help service is on and the game
        // has not started.
        if (help_id == 0 && HelpService.Activated && !Active)
        {
            helptarget.dialog = help0;
            help_id = HelpService.HelpMe(helptarget);
        }

        // Updated on every gaze, even when no dialog opens, which keeps checkHelp from dismissing
        // the help.
        last_gaze = Time.time;
    }


    private void OnValidate()
    {
        // Ticking Fire in the inspector simulates one tap and resets the box.
        if (Fire)
        {
            Fire = false;
            Tapped();

        }
    }

}
