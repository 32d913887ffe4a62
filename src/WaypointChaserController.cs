/*
 * Drives a NavMesh agent that moves between waypoints and plays animations, and holds the shared
 * state that the waypoint AI_Decision assets read and change. SetUpAI collects the waypoint
 * positions, picks a random action duration and wires up the looker callback. TransitionToState
 * resets the per-state flags and rolls a new duration on each real change of state. update
 * advances Timer, starts the dust emitter while the agent moves, and closes the help dialog once
 * gazing stops. Input arrives through IGazeable: a tap sets tapped, and Gazed requests a help
 * dialog and records the time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;
using System;
using ZalleRia;

public class WaypointChaserController : AI_StateController, IGazeable
{
    public bool DebugRobot;
    public bool showGizmos;
    public int Index;
    public Transform WaypointHolder;
    public bool RandomIndex;
    public Animator MyAnimator;
    public string[] TriggerAnimations;
    public float Timer;

    public NavMeshAgent myAgent;
    public COREAudioPlayer audioPlayer;
    public bool started_idle;
    public bool wonder_point_selected;
    public bool tapped;
    public bool fired;
    public CORE_ParticleEmiter[] dustEmitters;
    private float last_dust_time;
    private bool dust_is_playing;
    private int dust_index;
    public ParticleSystem dustemitter;
    public bool started_playing;

    public WaypointChaserLook looker;
    public bool looking_at_me;
    public HelpDialog help0;
    private uint help_id;
    private float last_gaze;
    private HelpService.Target helptarget = new HelpService.Target();

    public List<Vector3> waypoints = new List<Vector3>();
    public float maxTimeBetweenActions = 5.0f;
    public float minTimeBetweenActions = 1.0f;
    public float setTimeBetweenActions = -1f;

    public int fire1_hash = Animator.StringToHash("fire1");
    public int fire2_hash = Animator.StringToHash("fire2");
    public int idle_hash = Animator.StringToHash("idle");
    public int walk_hash = Animator.StringToHash("walk");

    public float lookSpeed = 6f;

    void Start()
    {
        SetUpAI();
    }

    /// <summary>
    /// Copies the world positions of every child of WaypointHolder, then detaches and destroys
    /// those objects. Index 0 is skipped because GetComponentsInChildren includes the holder
    /// itself.
    /// </summary>
    private void cleanWaypoints()
    {
        if(WaypointHolder != null)
        {
            Transform[] temp = WaypointHolder.GetComponentsInChildren<Transform>(true);
            if (temp.Length < 2)
                Debug.Log(transform.name + " Has no Waypoints!!!");
            for (int i = 1; i < temp.Length; i++)
            {
                waypoints.Add(temp[i].position);
                temp[i].SetParent(null);
                Destroy(temp[i].gameObject);
                temp[i] = null;
            }
        }
        else
        {
            Debug.Log(transform.name + " Has no Waypoints!!!");
        }
    }

    /// <summary>
    /// Maps the four known animation names to their cached Animator hashes; any other name returns
    /// 0.
    /// </summary>
    public int hash(string animation_name)
    {
        if (animation_name == "fire1")
            return fire1_hash;
        if (animation_name == "fire2")
            return fire2_hash;
        if (animation_name == "idle")
            return idle_hash;
        if (animation_name == "walk")
            return walk_hash;
        return 0;
    }

    /// <summary>
    /// The looker callback keeps looking_at_me in step with the camera entering and leaving the
    /// look trigger; STAY events leave it unchanged.
    /// </summary>
    private void setupLooker()
    {
        looking_at_me = false;
        if(looker != null)
        {
            looker.lookEvent(ce =>
            {
                if (ce.state == WaypointChaserLook.CollisionState.ENTER)
                    looking_at_me = true;
                else if (ce.state == WaypointChaserLook.CollisionState.EXIT)
                    looking_at_me = false;
            });
        }
    }

    public override void SetUpAI()
    {
        started_idle = false;
        started_playing = false;

        cleanWaypoints();

        setTimeBetweenActions = UnityEngine.Random.Range(minTimeBetweenActions, maxTimeBetweenActions);

        // Integer Random.Range excludes its maximum and starts here at 1, so with 4 waypoints
        // Index is 1, 2 or 3, never 0.
        if (RandomIndex)
            Index = UnityEngine.Random.Range(1, waypoints.Count);

        if (MyAnimator == null)
        {
            MyAnimator = GetComponentInChildren<Animator>();
            if (MyAnimator == null)
            {
                Debug.Log(transform.name + " is missing its Animator!!");
            }
        }

        if (myAgent == null)
        {
            myAgent = GetComponent<NavMeshAgent>();

            if (myAgent == null)
            {
                // just in case!
                Debug.Log(transform.name + " is missing its NavMeshAgent!!");
            }
        }

        Timer = 0f;

        setupLooker();

        // Setup the help0 target model.
        helptarget.transform = transform;
        // The help dialog is anchored 2 units above this object. help_id 0 means no dialog is
        // shown.
        helptarget.offset = new Vector3(0, 2, 0);
        helptarget.dialog = help0;
        help_id = 0;

        base.SetUpAI();
    }

    /// <summary>
    /// Only a real change of state resets the timer, the flags and the duration. Staying in
    /// remainState keeps them, so Timer keeps counting. With min 1 and max 5, the new duration is
    /// any float from 1 to 5.
    /// </summary>
    public override void TransitionToState(AI_State nextState)
    {
        if (nextState != remainState)
        {
            currentState = nextState;
            Timer = 0f;
            started_idle = false;
            wonder_point_selected = false;
            fired = false;
            setTimeBetweenActions = UnityEngine.Random.Range(minTimeBetweenActions, maxTimeBetweenActions);
        }
    }

    /// <summary>
    /// dust_is_playing mirrors the emitter, so update starts it only once for each stretch of
    /// movement.
    /// </summary>
    public void emitdust()
    {
        dust_is_playing = true;
        dustemitter.Play();
    }

    public void stopdust()
    {
        dustemitter.Stop();
        dust_is_playing = false;
    }

    /// <summary>
    /// Stops the agent and the dust and sets the speed parameter to zero. It also clears
    /// started_playing, so WCAI_AnimationDoneCheck tracks this new animation from its start. Audio
    /// clip 1 plays if an audio player is set.
    /// </summary>
    public void fire1()
    {
        started_playing = false;
        MyAnimator.SetTrigger("fire1");
        if(audioPlayer != null)
            audioPlayer.Play(1);
        myAgent.isStopped = true;
        stopdust();
        MyAnimator.SetFloat("speed", 0f);
    }

    public void fire2()
    {
        started_playing = false;
        MyAnimator.SetTrigger("fire2");
        myAgent.isStopped = true;
        if(audioPlayer != null)
            audioPlayer.Play(2);
        stopdust();
        MyAnimator.SetFloat("speed", 0f);
    }

    /// <summary>
    /// Same reset as the fire methods, but with clip 0; it also sets started_idle, which
    /// TransitionToState clears.
    /// </summary>
    public void idle()
    {
        started_playing = false;
        started_idle = true;
        if(audioPlayer != null)
            audioPlayer.Play(0);
        myAgent.isStopped = true;
        MyAnimator.SetTrigger("idle");
        stopdust();
        MyAnimator.SetFloat("speed", 0f);
    }

    public override void update()
    {
        Timer += Time.deltaTime;

        if (!myAgent.isStopped && !dust_is_playing)
            emitdust();

        // A shown dialog is dismissed when no gaze has arrived for over 2 seconds or help mode is
        // off; with a last gaze at 10.0 s, it closes on the first frame after 12.0 s.
        if (help_id > 0)
        {
            if(Time.time-last_gaze > 2 || !HelpService.Activated)
            {
                HelpService.Dismiss(help_id);
                help_id = 0;
            }
        }
    }

    public void OnTouchUp()
    {
        Debug.Log(gameObject.name + " Ontouchup");
        // The flag stays set until WC_WaypointTappedAIDecision reads and clears it.
        tapped = true;
    }

    public void OnTouchHold()
    {
    }

    public void OnTouchDown()
    {
    }

    void OnDrawGizmos()
    {
        // Editor view only: draws a sphere at the target waypoint in the current state's debug
        // color, and skips it while Index is out of range.
        if(showGizmos)
        {
            if(currentState != null)
            {
                Gizmos.color = currentState.debugColor;
                if (Index < waypoints.Count)
                    Gizmos.DrawSphere(waypoints[Index], 0.25f);
            }
        }
    }

    /// <summary>
    /// Called while the object is gazed at. It requests a dialog only when none is shown, and
    /// refreshes last_gaze on every call so that update keeps the dialog open.
    /// </summary>
    public void Gazed()
    {
        if (help_id == 0 && HelpService.Activated)
        {
            help_id = HelpService.HelpMe(helptarget);
        }
        last_gaze = Time.time;
    }
}
