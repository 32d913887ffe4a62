/*
 * Runs the actions a player orders against the active map tile and applies their outcome.
 * OrderSelect records the order and gaze target, shows the matching buttons and, for most orders,
 * spawns an action prefab. ActionRunning then waits until other code sets ActionFinished and
 * ActionResult. After that it updates the tile, plays speech, restores the buttons and look
 * control, and checks for mission end. It loads the end scene when the alert level reaches 5 or
 * the mission info reports completion. Difficulty, attack and armor values combine the base
 * difficulty, the alert level and per-action power-up flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class MicroActionController : MonoBehaviour {

    /// <summary>
    /// The explicit values matter: Attack, Destroy, Strike and Hack are 0 to 3 and double as
    /// indexes into the power-up arrays, and OrderSelect stores a gaze target for every value up to
    /// Identify (6).
    /// </summary>
    public enum ActionType
    {
        Identify = 6,
        Attack = 0,
        Strike = 2,
        Destroy = 1,
        Hack = 3,
        Recon = 4,
        FallBack = 5,
        StrikeII = 7
    };

    /// <summary>
    /// These two-int callbacks are all cleared in OnDisable, so subscribers added while enabled are
    /// dropped when the controller is disabled.
    /// </summary>
    public Action<int, int> GazeContextCallback;
    public Action<int, int> LeftContextCallback;
    public Action<int, int> ActionContextCallback;


    public TrooperLook MyTrooperLook;
    private PersistentItemData MyPItemData;
    private PersistentLevelData MyPLevelData;
    private RobotSoundOverride myRobtSoundOverride;
    private TileGridInputHandler MyGridInput;


    public Image Visor;
    private AlertIcon myAlertIcon;


    /// <summary>
    /// Set by other code while an action's logic is live; the button handlers forward to it, and
    /// Update keeps the visor on while it is null.
    /// </summary>
    public MicroActionLogic ActiveMAL;
    /// <summary>
    /// Compared against exactly 5 in CheckForMissionEnd and added to difficultyLevel in
    /// getDifficultyLevel.
    /// </summary>
    public int alertLevel;
    public int difficultyLevel = 3;
    /// <summary>
    /// Stays -1 until the first order; ActionRunning reads it after the wait, so its value at that
    /// moment picks the outcome branch.
    /// </summary>
    public int lastOrder = -1;

    private GazeMicroActionTarget LastGazeTarget;

    public ContextualMenuBilngcontroller ContextualMenuController;

    [HeaderAttribute("MicroAction PreFabs")]
    public GameObject IdentifyAction;
    public GameObject AttackAction;
    public GameObject DestroyAction;
    public GameObject StrikeAction;
    public GameObject HackAction;
    public GameObject ReconAction;
    public GameObject FallBackAction;

    [HeaderAttribute("MicroAction SpawnPoint")]
    public Transform MicroActionCanvas;

    /// <summary>
    /// ActionRunning loops each frame until this turns true, so ActionResult must already hold the
    /// final outcome when it is set.
    /// </summary>
    public bool ActionFinished = true;
    public bool ActionOverride = false;
    public bool ActionResult;
    public bool ActionOnTime;
    public float identifyTimer = 30.0f;
    public float timer;
    public TileInfo ActiveTileInfo;
    public float waitForAudioTimer = 1.0f;

    private GameObject ActiveAction;
    private bool TimerActive;
    public bool TargetsAvailble;
    private Text IDTimer;

    static MicroActionController instance = null;

    private void OnDisable()
    {
        // Clearing these drops every subscriber when the controller is disabled.
        GazeContextCallback = null;
        LeftContextCallback = null;
        ActionContextCallback = null;
    }
    
    void Awake()
    {
        // A second controller only logs a warning and then replaces the instance that the static
        // getters read.
        if (instance != null)
        {
            Debug.LogWarning("Warning - Multiple MicroActionController were instantiated.");
        }

        instance = this;
    }

    // Use this for initialization
    void Start () {
        // These scene lookups run once and may return null; the alert icon, item data and level
        // data are checked before use.
        MyTrooperLook = FindObjectOfType<TrooperLook>();
        myAlertIcon = FindObjectOfType<AlertIcon>();

       
        if (myAlertIcon != null)
        {
            myAlertIcon.SetAlertLevel(alertLevel);
        }

        MyGridInput = FindObjectOfType<TileGridInputHandler>();

        MyPItemData = FindObjectOfType<PersistentItemData>();
        MyPLevelData = FindObjectOfType<PersistentLevelData>();

        // MyGridInput is read without a null check, so a TileGridInputHandler must exist in the
        // scene.
        if (MyGridInput.NoRobot)
        {
            myRobtSoundOverride = FindObjectOfType<RobotSoundOverride>();
        }
    }

    public void VisorOn()
    {
        Visor.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Orders that hide the visor keep it hidden only while ActiveMAL is set; otherwise the
        // next frame turns it back on.
        if (ActiveMAL == null && !Visor.enabled)
        {
            Visor.enabled = true;
        }
    }

    /// <summary>
    /// Null when no tile is active; otherwise the GameObject of the tile's object info.
    /// </summary>
    public GameObject ActiveTile
    {
        get
        {
            if (ActiveTileInfo == null)
            {
                return null;
            }
            return ActiveTileInfo.myObjInfo.gameObject;
        }
    }

    /// <summary>
    /// Example: Hack (3) is at most Identify (6), so its gaze target is stored, while StrikeII (7)
    /// keeps the previous one. A failing action later calls TurnOn on this target, so orders that
    /// run ActionRunning need a non-null target.
    /// </summary>
    public void OrderSelect(int Order, GazeMicroActionTarget GazeOrderTarget = null)
    {
        if (Order <= (int)ActionType.Identify)
        {
            LastGazeTarget = GazeOrderTarget;
        }

        // lastOrder, ActionFinished and the button set change before the switch, so even an
        // unknown order that reaches the default case leaves them changed.
        lastOrder = Order;
        ActionFinished = false;
        ContextualMenuController.SetUpMicroActionButtons(Order);
        switch (Order)
        {
            case (int)ActionType.Attack:
                Debug.Log("Attack Micro Action");
                TimerActive = false;
                RobotDeviceCommand.Speak("SWS_MM_order_engage_01");
                ActiveAction = Instantiate(AttackAction, MicroActionCanvas);
                StartCoroutine(ActionRunning());
                break;
            case (int)ActionType.Destroy:
                Debug.Log("Destroy Micro Action");

                // Destroy spawns no prefab; the wait starts at once and must be finished by other
                // code.
                StartCoroutine(ActionRunning());
                break;
            case (int)ActionType.Strike:
                Debug.Log("Strike Micro Action");
                TimerActive = false;
                RobotDeviceCommand.Speak("SWS_MM_order_orbit_01");
                Visor.enabled = false;
                ActiveAction = Instantiate(StrikeAction, MicroActionCanvas);
                StartCoroutine(ActionRunning());
                break;
            case (int)ActionType.Hack:
                Debug.Log("Hack Micro Action");
                TimerActive = false;
                RobotDeviceCommand.Speak("SWS_MM_order_access_01");
                Visor.enabled = false;
                ActiveAction = Instantiate(HackAction, MicroActionCanvas);
                StartCoroutine(ActionRunning());
                break;
            case (int)ActionType.Recon:
                Debug.Log("Recon Micro Action");
                RobotDeviceCommand.Speak("SWS_MM_datachip_found_01");
                ActiveAction = Instantiate(ReconAction, MicroActionCanvas);
                StartCoroutine(ActionRunning());
                break;
            case (int)ActionType.FallBack:
                Debug.Log("Fall Back Micro Action");
                RobotDeviceCommand.Speak("SWS_MM_idback_01");
                // FallBack only resets look and power-ups; no coroutine runs, so ActionFinished
                // stays false from above.
                Reset();
                break;
            case (int)ActionType.Identify:
                Debug.Log("Identify Micro Action");
                TimerActive = false;
                RobotDeviceCommand.Speak("SWS_MM_order_identify_01");
                Visor.enabled = false;
                ActiveAction = Instantiate(IdentifyAction, MicroActionCanvas);
                StartCoroutine(ActionRunning());
                break;
            case (int)ActionType.StrikeII:
                Debug.Log("Strike II");
                // StrikeII only hides the visor; it starts no prefab and no wait.
                Visor.enabled = false;
                break;

            default:
                Debug.Log("Error Order Not Found!!!");
                return;
        }
    }

    /// <summary>
    /// This coroutine spans a whole action. It blocks look input, polls ActionFinished, and applies
    /// the result for lastOrder. It then waits waitForAudioTimer seconds and either ends the
    /// mission or returns the UI to its map or commander state.
    /// </summary>
    IEnumerator ActionRunning()
    {
        
        MyTrooperLook.DisableLook();
       
        ActionOverride = false;
        Debug.Log("Action Running Start");
        ActionFinished = false;

        Debug.Log("Waiting On Action");
        if (!ActionOverride)
        {
            ActionFinished = false;
        }
        else
        {
            ActionFinished = true;
        }

        // Polls once per frame until ActionFinished turns true.
        while (!ActionFinished)
        {
            yield return null;
        }

        Debug.Log("Action Done");

        ActionOverride = false;
        ContextualMenuController.SetUpCommanderButtons();

        // Every order except Identify takes this branch: the look and the power-ups are reset
        // whatever the result.
        if (lastOrder != (int)ActionType.Identify)
        {
            if (MyTrooperLook != null)
            {
                MyTrooperLook.DisableAndResetLook();
            }

            if (MyPItemData != null)
            {
                MyPItemData.PlayersPowerUps.Reset();
            }

            if (ActionResult)
            {
                // The tile is marked complete before the per-type speech; Recon then sets its
                // state to empty and adds one to ReconFoundCount, which the mission info can use
                // for completion.
                ActiveTileInfo.TileCompleted();

                switch (lastOrder)
                {
                    #region Attack

                    case (int)ActionType.Attack:

                        Debug.Log("Attack Micro Action Pass");
                        RobotDeviceCommand.Speak("SWS_MM_target_neut_01");

                        break;

                    #endregion
                    #region Destroy
                    case (int)ActionType.Destroy:

                        Debug.Log("Destroy Micro Action Pass");

                        break;

                    #endregion
                    #region Strike

                    case (int)ActionType.Strike:

                        Debug.Log("Strike Micro Action Pass");
                        string[] StrikeSounds = { "SWS_MM_order_orbit_success_01", "SWS_MM_order_orbit_success_02" };
                        RobotDeviceCommand.SpeakRandom(StrikeSounds);
                        break;

                    #endregion
                    #region Hack

                    case (int)ActionType.Hack:
                        Debug.Log("Hack Micro Action Pass");
                        RobotDeviceCommand.Speak("SWS_MM_ accesssuccess_01");

                        break;

                    #endregion
                    #region Recon

                    case (int)ActionType.Recon:

                        Debug.Log("Recon Micro Action Pass");
                        ActiveTileInfo.myTileState = TileInfo.tileState.empty;
                        MyPLevelData.MyMissionInfo.ReconFoundCount++;
                        break;

                        #endregion
                }
            }
            else
            {

                switch (lastOrder)
                {
                    #region Attack

                    case (int)ActionType.Attack:
                        Debug.Log("Attack Micro Action Fail");
                        RobotDeviceCommand.Speak("SWS_MM_order_fallback_01");

                        break;

                    #endregion
                    #region Destroy
                    case (int)ActionType.Destroy:

                        Debug.Log("Destroy Micro Action Fail");


                        break;

                    #endregion
                    #region Strike

                    case (int)ActionType.Strike:

                        Debug.Log("Strike Micro Action Fail");
                        string[] StrikeSounds = { "SWS_MM_order_orbit_fail_01", "SWS_MM_order_orbit_fail_02" };
                        RobotDeviceCommand.SpeakRandom(StrikeSounds);
                        break;

                    #endregion
                    #region Hack

                    case (int)ActionType.Hack:
                        Debug.Log("Hack Micro Action  Fail");
                        RobotDeviceCommand.Speak("SWS_MM_order_hack_fail_01");
                        break;

                    #endregion
                    #region Recon

                    case (int)ActionType.Recon:

                        Debug.Log("Recon Micro Action Fail");
                        RobotDeviceCommand.Speak("SWS_MM_searchmore_01");
                        break;

                    #endregion
                }

                // Failure turns the gaze target stored by OrderSelect back on; this needs a
                // non-null target.
                LastGazeTarget.TurnOn();                
            }
        }
        else if (lastOrder == (int)ActionType.Identify)
        {
            // Identify keeps the power-ups and only resets the recon look; success marks the tile
            // identified and shows it, and failure re-enables the gaze target.
            if (MyTrooperLook != null)
            {
                MyTrooperLook.ResetLookRecon();
            }

            if (ActionResult)
            {
                ActiveTileInfo.myTileState = TileInfo.tileState.identified;
                ActiveTileInfo.DisplayIdentfyedTile();
            }
            else
            {
                RobotDeviceCommand.Speak("SWS_MM_idfail_01");
                LastGazeTarget.TurnOn();
            }

             

            
        }

        // Waits waitForAudioTimer seconds (1 by default) after the outcome speech, before the
        // mission check can start its own line.
        yield return new WaitForSeconds(waitForAudioTimer);

        // Passed is true for both a loss (alert level 5, GameOver set) and a win, so GameOver
        // picks the line that is spoken.
        bool Passed = CheckForMissionEnd();
        if (Passed)
        {

            if (MyPLevelData != null)
            {
                if (MyPLevelData.GameOver)
                {
                    RobotDeviceCommand.Speak("SWS_MM_engagefail_01");
                }
                else
                {
                    RobotDeviceCommand.Speak("SWS_MM_objective_success_01");
                }
            }
            else
            {
                RobotDeviceCommand.Speak("SWS_MM_objective_success_01");
            }
            


            MyTrooperLook.ResetLookRecon();
            ContextualMenuController.DisplayARSmallWindow();

            // Stops the robot stream and the video, then loads the MissionEnd scene after 3
            // seconds; the coroutine ends there.
            RobotDeviceCommand.Stream(false);
            VideoService.StopStreamCallback();

            yield return new WaitForSeconds(3.0f);
            SceneService.LoadScene("MissionEnd");
        }
        else
        {
            // The mission continues: non-Identify orders return to the small AR window, while
            // Identify sets the Map and Help button states and clears all three icons.
            if (lastOrder != (int)ActionType.Identify)
            {
                MyTrooperLook.ResetLookRecon();
                ContextualMenuController.DisplayARSmallWindow();
            }
            else
            {
                ContextualMenuController.MyGazeButtonState = ContextualMenuBilngcontroller.GazeButtonState.Map;
                ContextualMenuController.MyActionButtonState = ContextualMenuBilngcontroller.ActionButtonState.Help;
                ContextualMenuController.updateButtonImages(TacticalButton.Icon.NONE, TacticalButton.Icon.NONE, TacticalButton.Icon.NONE);
            }
        }
    }

    /// <summary>
    /// Clears the look, the timer flag and the power-ups without touching ActionFinished, lastOrder
    /// or the tile.
    /// </summary>
    private void Reset(bool LookControl = false)
    {
        Debug.Log("In Reset");
        if (MyTrooperLook != null)
        {
            MyTrooperLook.DisableAndResetLook();
        }

        TimerActive = false;

        if (MyPItemData != null)
        {
            MyPItemData.PlayersPowerUps.Reset();
        }
    }

    #region Public functions  

    /// <summary>
    /// Replacing the tile refreshes its visuals at once through UpdateTileState, so NewTile must
    /// not be null.
    /// </summary>
    public void UpdateActiveTile(TileInfo NewTile)
    {
        ActiveTileInfo = NewTile;        
        UpdateTileState();
    }

    /// <summary>
    /// At most one branch matches the tile's current state, and the empty state changes nothing.
    /// Recon also speaks and passes the grid's facing to the tile.
    /// </summary>
    public void UpdateTileState()
    {
        if (ActiveTileInfo.myTileState == TileInfo.tileState.unidentified)
        {
            ActiveTileInfo.myObjInfo.SetUnidentified();
        }

        if (ActiveTileInfo.myTileState == TileInfo.tileState.identified)
        {
            ActiveTileInfo.myObjInfo.Setidentified();
        }

        if (ActiveTileInfo.myTileState == TileInfo.tileState.completed)
        {
            ActiveTileInfo.myObjInfo.SetCompleted();
        }
        if (ActiveTileInfo.myTileState == TileInfo.tileState.Recon)
        {
            RobotDeviceCommand.Speak("SWS_MM_enterrecon_01");
            ActiveTileInfo.myObjInfo.SetRecon(MyGridInput.GetFacing());
        }

    }

    public void EmptyTileStop()
    {
        ContextualMenuController.DisplayARSmallWindow();
    }

    /// <summary>
    /// Button presses are ignored while no action logic is active.
    /// </summary>
    public void LeftActionButtonPress()
    {
        Debug.Log("Left Action 2");
        if (ActiveMAL != null)
        {
            ActiveMAL.LeftButtonPress();
        }
    }

    public void RightActionButtonPress()
    {
        if (ActiveMAL != null)
        {
            Debug.Log("Active Mal = " + ActiveMAL.name);
            ActiveMAL.RightButtonPress();
        }
        else
        {
            Debug.Log("No Active Mal!!!!");
        }
    }
  

   
    public void QuitButtonPress()
    {
        if (ActiveMAL != null)
        {
            ActiveMAL.QuitButtonPress();
        }
    }

    public void RiseAlertLevel()
    {
        
        // The icon computes the new level and returns it; without an icon, these calls leave
        // alertLevel unchanged.
        if(myAlertIcon != null)
        {
            alertLevel = myAlertIcon.AddAlertLevel(1);
        }
    }

    public void LowerAlertLevel()
    {
        if (myAlertIcon != null)
        {
            alertLevel = myAlertIcon.RemoveAlertLevel(1);
        }
    }

    #endregion

    #region Static Get Functions

    /// <summary>
    /// Both static getters return 0 when no controller has run Awake.
    /// </summary>
    public static int GetAlertLevel()
    {
        if (instance == null)
        {
            Debug.Log("MAC - no instance!");
            return 0;
        }

        return instance.alertLevel;
    }

    public static int GetDifficultyLevel(ActionType Type)
    {
        if (instance == null)
        {
            Debug.Log("MAC - no instance!");
            return 0;
        }
        return instance.getDifficultyLevel(Type);
    }

    #endregion

    #region Local Get Functions

    public int getAlertLevel()
    {
        return alertLevel;
    }


    /// <summary>
    /// Starts from the base difficulty plus the alert level, then adds or subtracts one for each
    /// power-up flag at the action's index. Example: difficultyLevel 3, alertLevel 2 and Attack
    /// with only difficultyDown[0] set gives 3 + 2 - 1 = 4; with both flags set they cancel to 5.
    /// Identify, Recon, FallBack and StrikeII get no adjustment.
    /// </summary>
    public int getDifficultyLevel(ActionType Type)
    {
        int DifficultyLevel = difficultyLevel + alertLevel;
        if (MyPItemData != null)
        {
            switch (Type)
            {
                case ActionType.Identify:
                    break;
                case ActionType.Attack:
                    if (MyPItemData.PlayersPowerUps.difficultyUp[0])
                    {
                        DifficultyLevel++;
                    }
                    if (MyPItemData.PlayersPowerUps.difficultyDown[0])
                    {
                        DifficultyLevel--;
                    }
                    break;
                case ActionType.Destroy:
                    if (MyPItemData.PlayersPowerUps.difficultyUp[1])
                    {
                        DifficultyLevel++;
                    }
                    if (MyPItemData.PlayersPowerUps.difficultyDown[1])
                    {
                        DifficultyLevel--;
                    }
                    break;
                case ActionType.Strike:
                    if (MyPItemData.PlayersPowerUps.difficultyUp[2])
                    {
                        DifficultyLevel++;
                    }
                    if (MyPItemData.PlayersPowerUps.difficultyDown[2])
                    {
                        DifficultyLevel--;
                    }
                    break;
                case ActionType.Hack:
                    if (MyPItemData.PlayersPowerUps.difficultyUp[3])
                    {
                        DifficultyLevel++;
                    }
                    if (MyPItemData.PlayersPowerUps.difficultyDown[3])
                    {
                        DifficultyLevel--;
                    }
                    break;
                default:
                    break;
            }
            return DifficultyLevel;
        }
        else
        {
            Debug.Log(" NO PersistentItemData Found running action at Test difficulty ");
            return DifficultyLevel;
        }
    }

    /// <summary>
    /// Returns 1 only when the attackUp flag at the action's index is set; Identify, the other
    /// unlisted actions and missing item data give 0.
    /// </summary>
    public int GetAttackBouns(ActionType Type)
    {
        int attackUp = 0;

        if (MyPItemData != null)
        {
            switch (Type)
            {
                case ActionType.Identify:
                    break;
                case ActionType.Attack:
                    if (MyPItemData.PlayersPowerUps.attackUp[0])
                    {
                        attackUp++;
                    }
                    break;
                case ActionType.Destroy:
                    if (MyPItemData.PlayersPowerUps.attackUp[1])
                    {
                        attackUp++;
                    }
                    break;
                case ActionType.Strike:
                    if (MyPItemData.PlayersPowerUps.attackUp[2])
                    {
                        attackUp++;
                    }
                    break;
                case ActionType.Hack:
                    if (MyPItemData.PlayersPowerUps.attackUp[3])
                    {
                        attackUp++;
                    }
                    break;
                default:
                    break;
            }

            return attackUp;
        }
        else
        {
            Debug.Log(" NO PersistentItemData Found running action at Test Attack ");
            return attackUp;
        }
    }

    /// <summary>
    /// Follows the same pattern with armorUp; Identify falls to the default case and gives 0.
    /// </summary>
    public int GetArmorBouns(ActionType Type)
    {
        int armorUp = 0;

        if (MyPItemData != null)
        {
            switch (Type)
            {
                case ActionType.Attack:
                    if (MyPItemData.PlayersPowerUps.armorUp[0])
                    {
                        armorUp++;
                    }
                    break;
                case ActionType.Destroy:
                    if (MyPItemData.PlayersPowerUps.armorUp[1])
                    {
                        armorUp++;
                    }
                    break;
                case ActionType.Strike:
                    if (MyPItemData.PlayersPowerUps.armorUp[2])
                    {
                        armorUp++;
                    }
                    break;
                case ActionType.Hack:
                    if (MyPItemData.PlayersPowerUps.armorUp[3])
                    {
                        armorUp++;
                    }
                    break;
                default:
                    break;
            }

            return armorUp;
        }
        else
        {
            Debug.Log(" NO PersistentItemData Found running action at Test Armor ");
            return armorUp;
        }
    }

    /// <summary>
    /// Without level data this always returns false. An alert level of exactly 5 sets GameOver and
    /// ends the mission; otherwise the mission info decides whether the mission is won.
    /// </summary>
    public bool CheckForMissionEnd()
    {
        Debug.Log("Mission End Check");
        if (MyPLevelData != null)
        {
            if (alertLevel == 5)
            {
                MyPLevelData.GameOver = true;
                Debug.Log("GameOver");
                return true;
            }
            else
            {
                bool Win = MyPLevelData.MyMissionInfo.CheckForMissionComplete();

                Debug.Log("Mission Win " + Win);
                if (Win)
                {
                    Debug.Log("Mission Win Found " + MyPLevelData.MyMissionInfo.ReconFoundCount + " DataPads");
                    return true;
                }

            }

            
        }
        return false;
    }
            #endregion

          
}
