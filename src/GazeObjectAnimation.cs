/*
 * Drives the Animator of a gaze target's visual. Gaze enter starts the charging state, full
 * completion triggers the selected animation and turns a TrooperLook toward this object, and gaze
 * exit stops charging. On enable it finds the GazeObject and GazeMicroActionTarget in its parents,
 * subscribes to them and sets WaitForAnimation, so the target cannot fire until something clears
 * that flag.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class GazeObjectAnimation : MonoBehaviour
{
    public AudioSource MyAudio;

    public bool orderSelectReady;
    public bool chargeReady;

    public bool IsOn;
    public bool Linked;
    /// <summary>
    /// Assigned in Start, which runs after OnEnable, so code reachable from OnEnable cannot assume
    /// it is set.
    /// </summary>
    Animator myAnim;
    GazeObject gazeObject;
    GazeMicroActionTarget gazeMicroAction;
    TrooperLook trooperLook;

    private void OnEnable()
    {
        SoundService.Add(MyAudio);
        if (gazeObject == null) // Get Link
        {
            gazeObject = GetComponentInParent<GazeObject>();
        }
        gazeObject.OnGazeEnter += OnGazeEnter; // Add Listener
        gazeObject.OnGazeExit += OnGazeExit;

        if (gazeMicroAction == null) // Get Link
        {
            gazeMicroAction = GetComponentInParent<GazeMicroActionTarget>();
        }
        gazeMicroAction.WaitForAnimation = true;
        gazeMicroAction.OnGazeUpdate += OnGazeUpdate;


        chargeReady = false; // Reset Values
        orderSelectReady = false;
    }

    private void OnDisable()
    {
        gazeObject.OnGazeEnter -= OnGazeEnter; // Remove Listener
        gazeObject.OnGazeExit -= OnGazeExit;

        gazeMicroAction.OnGazeUpdate -= OnGazeUpdate;

        chargeReady = false; // Reset Values
        orderSelectReady = false;
    }

    void Start()
    {
        myAnim = GetComponent<Animator>();
        trooperLook = FindObjectOfType<TrooperLook>();
    }

    public void Reset()
    {
        chargeReady = false;
        orderSelectReady = false;
        // Guarded because the target's TurnOn can call Reset before this component's Start has
        // fetched the Animator.
        if (myAnim != null)
        {
            myAnim.SetTrigger("Reset");
        }
    }

    void OnGazeEnter()
    {
        // Plays the clip through SoundService by name, after MyAudio was registered in OnEnable.
        SoundService.Play(MyAudio.clip.name);
        Debug.Log("On Gaze Anim " + transform.parent.name);
        myAnim.SetTrigger("Reset");
        myAnim.SetBool("Charging", true);

        chargeReady = orderSelectReady = false;
    }

    void OnGazeUpdate()
    {
        // orderSelectReady makes the Selected trigger and the look-at happen once per gaze, until
        // enter, exit or Reset clears it.
        if (gazeMicroAction.GetCompletionPercentage == 1 && orderSelectReady == false)
        {
            orderSelectReady = true;
            myAnim.SetTrigger("Selected");
            trooperLook.LookAtOverTime(transform.position , false);
        }
    }

    void OnGazeExit()
    {
        chargeReady = false;
        orderSelectReady = false;
        myAnim.SetBool("Charging", false);
    }


    void OnSelectedAnimationEnd()
    {
        Debug.Log("HIT 2");
        // Ends the target's gaze handling once the selected animation has finished.
        gazeMicroAction.TurnOff("OnSelectedAnimationEnd");
        chargeReady = orderSelectReady = false;
    }

    void OnEnterAnimationEnd()
    {
        chargeReady = true;
    }

}
