/*
 * Holds one interactive action's state (input callbacks, difficulty values and outcome flags) and
 * reports back to the scene's MicroActionController. SetUp finds the controller, registers this
 * action as the active one and caches difficulty, alert level and bonuses, falling back to the
 * Test fields when no controller is found. The button press methods invoke whatever delegates the
 * action's owner assigned. CleanUp hands the success and timing flags to the controller, plays the
 * win sound on success, then after a two-second wait destroys this object and any tied object
 * after KillTimer seconds.
 */
using System.Collections;
using UnityEngine;

public class MicroActionLogic : MonoBehaviour {



    [HideInInspector]
    public GameObject OtherTiedObject;

    public AudioSource MyAudio;
    public string WinAudioName;



    public System.Action LeftInputButton;
    public System.Action RightInputButton;
    public System.Action QuitInputButton;


    public float ContexttualFloat;

    public MicroActionController.ActionType myType;

    public int TestDiffaclutyLevel = 3;
    public int TestAlertLevel = 0;
    public int TestAttackBonus = 0;
    public int TestArmorBounus = 0;
    public int Difficulty;
    public int AlertLevel;
    public int AttackBonus;
    public int ArmorBouns;

    public float KillTimer = 1.5f;

    /// <summary>
    /// Link to parent class...this should always be connected at start
    /// </summary>
    public MicroActionController MAC;


    #region Button Logic


    public bool ActionSuccess;
    public bool ActionOnTime;

    #endregion

    public void Start()
        {
        // The clip name is stored so MALCleanUp can later play the same sound through
        // SoundService; MyAudio must carry a clip, because its name is read directly.
        if (MyAudio != null)
            {
            SoundService.Add(MyAudio);
            WinAudioName = MyAudio.clip.name;
            }
        }
    #region Button Logic

    public void LeftButtonPress()
        {
        // When no delegate is assigned, the press does nothing.
        if (LeftInputButton != null)
            {
            LeftInputButton();
            }

        }

    public void RightButtonPress()
        {
        if (RightInputButton != null)
            {
            RightInputButton();
            }

        }

    public void QuitButtonPress()
        {
        if (QuitInputButton != null)
            {
            QuitInputButton();
            }

        }
    #endregion

    #region Setup logic
    /// <summary>
    /// Registers this action as the controller's active one and takes its difficulty, alert level
    /// and bonuses from it. If no controller exists, the getters fall back to the Test values.
    /// </summary>
    public void SetUp()
        {
        MAC = FindObjectOfType<MicroActionController>();
        if(MAC != null)
            {
            MAC.ActiveMAL = this;
            }
        // These calls must come after the MAC lookup: each getter checks MAC to choose between the
        // controller's value and the Test default.
        Difficulty = GetDifficultyLevel();
        AlertLevel = GetAlertLevel();
        AttackBonus = GetAttackBonus();
        ArmorBouns = GetArmorBonus();
        }
    #endregion

    #region Values
    public void ToggleGazeButtonState(int NewState)
        {
        // Forwards the controller's lastOrder together with the new state; it does nothing when
        // either the controller or its callback is missing.
        if (null != MAC && MAC.GazeContextCallback != null)
            {
            MAC.GazeContextCallback(MAC.lastOrder, NewState);

            }

        }


    int GetDifficultyLevel()
        {
        if (MAC == null)
            {
            return TestDiffaclutyLevel;
            }

        return MAC.getDifficultyLevel(myType);
        }

    int GetAlertLevel()
        {

        if (MAC == null)
            {
            return TestAlertLevel;
            }

        return MAC.getAlertLevel();

        }

    private int GetAttackBonus()
        {
        if (MAC == null)
            {
            return TestAttackBonus;
            }

        return MAC.GetAttackBouns(myType);

        }

    private int GetArmorBonus()
        {

        if (MAC == null)
            {
            return TestArmorBounus;
            }

        return MAC.GetArmorBouns(myType);

        }
    #endregion

    #region Exsting cleanup

    /// <summary>
    /// Expects MAC to have been set by SetUp, since MAC is dereferenced without a check. Clears the
    /// delegates so later presses do nothing and resets the controller's result without destroying
    /// anything.
    /// </summary>
    public void SoftCleanUp()
        {

        MAC.ActiveMAL = null;
        LeftInputButton = null;
        RightInputButton = null;
        QuitInputButton = null;

        //reset the micro actoin to normal
        MAC.ActionResult = false;
        }

    public void VisorON()
        {
        if (MAC != null)
            {
            MAC.VisorOn();
            }
        }

    public void CleanUp()
        {
        StartCoroutine(MALCleanUp());
        }

    IEnumerator MALCleanUp()
        {
        Debug.Log("Clean up");
        if (MAC != null)
            {
            // Results are written before the wait, so the controller sees them at once.
            MAC.ActionResult = ActionSuccess;
            if (ActionSuccess && !string.IsNullOrEmpty(WinAudioName))
                {
                SoundService.Play(WinAudioName);
                }
            MAC.ActionOnTime = ActionOnTime;
            MAC.ActionFinished = true;
            MAC.ContextualMenuController.inTrasnist = false;
            MAC.ActionOverride = true;

            // Clearing the inputs here stops presses made during the two-second wait from reaching
            // the old handlers.
            LeftInputButton = null;
            RightInputButton = null;
            QuitInputButton = null;

            yield return new WaitForSeconds(2);
            }
        // Both destroys are delayed by KillTimer on top of the wait when a controller exists.
        // Example: the object goes 2 + 1.5 = 3.5 seconds after CleanUp, while ActiveMAL is cleared
        // at 2 seconds.
        if(OtherTiedObject != null)
            {
            Destroy(OtherTiedObject, KillTimer);
            }
        if(MAC != null)
            {
            MAC.ActiveMAL = null;
            }

        Destroy(gameObject, KillTimer);
        }
    #endregion

    }
