/*
 * Base for components that animate something over ActivationTime seconds: Update advances a Timer,
 * and Logic turns it into a 0..1 step that subclasses read to set a property. Play sets Active and
 * raises OnPlayEvent. Each frame, PreActionTimerLogic moves and clamps the timer, Logic computes
 * step, and PostActionTimerLogic fires StepEvents and handles ping-pong turnaround, looping and
 * OnDoneEvent. negitive selects the timer's direction and ActiveStepEventIndex tracks the next
 * step event, so both must agree when playback starts from a given step. The scans assume
 * StepEvents are sorted by ascending StepTime, since each one stops at the first entry beyond
 * step.
 */
using UnityEngine;
using UnityEngine.Events;
namespace ZalleRia
{
    public abstract class CORE_LerpHelperBase : MonoBehaviour
    {
        /// <summary>
        /// Fire acts as an inspector button: OnValidate clears it and calls Play. DEBUG logs each
        /// fired step event.
        /// </summary>
        public bool Fire, DEBUG;
        public bool PlayOnAwake;
        public bool PlayOnEnable;
        public bool Active, Loop, PingPong;
        /// <summary>
        /// True while the timer counts down; set by Reverse, the ping-pong turnaround and
        /// PlayFormStep.
        /// </summary>
        protected bool negitive;
        public float ActivationTime = .5f;
        public UnityEvent OnPlayEvent;
        public UnityEvent OnDoneEvent;
        public StepEvent []StepEvents;
        /// <summary>
        /// Next step event to fire: counts up when moving forward and down when moving backward; -1
        /// or Length mean none remain in that direction.
        /// </summary>
        int ActiveStepEventIndex;
        [HideInInspector]
        public Vector3 StartingScale;
        public AnimationCurve ActivationCurve;
        protected float Timer;
        [HideInInspector]
        public float step;
        [HideInInspector]
        protected int DIR = 1;
        public void Awake()
        {
            // Captured from localScale only while still zero, so a value already set, e.g. through
            // SetStartiggScale, survives Awake.
            if (StartingScale == Vector3.zero)
            {
                StartingScale = transform.localScale;
            }
        }
        public virtual void Start()
        {
            if (PlayOnAwake)
            {
                Play();
            }

        }
        public virtual void OnEnable()
        {
            if (PlayOnEnable)
            {
                Play();
            }
        }
        public void SetStartiggScale(Vector3 NewStartingScale)
        {
            StartingScale = NewStartingScale;
        }
        public void AddOnPlayEvent(UnityAction Event)
        {
            OnPlayEvent.AddListener(Event);
        }
        public void RemoveOnPlayEvent(UnityAction Event)
        {
            OnPlayEvent.RemoveListener(Event);
        }
        public void AddOnDoneEvent(UnityAction Event)
        {
            OnDoneEvent.AddListener(Event);
        }
        public void RemoveOnDoneEvent(UnityAction Event)
        {
            OnDoneEvent.RemoveListener(Event);
        }
        public bool AddOnStepEvent(UnityAction Event, int Index)
        {
            // Returns false rather than throwing when Index is past the end of StepEvents.
            if (Index < StepEvents.Length)
            {
                StepEvents[Index].myStepEvent.AddListener(Event);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool RemoveOnStepEvent(UnityAction Event, int Index)
        {
            if (Index < StepEvents.Length)
            {
                StepEvents[Index].myStepEvent.RemoveListener(Event);

                return true;
            }
            else
            {
                return false;
            }

        }
        
        /// <summary>
        /// Clears only the timer and direction; Active, step and the step event index keep their
        /// values. Unity also calls a method with this name when the component is added or reset in
        /// the editor.
        /// </summary>
        public void Reset()
        {
            Timer = 0;
            negitive = false;
        }
        public virtual void Pause()
        {
            Active = false;
        }
        public virtual void Play(bool Call_Callback = true)
        {
            Active = true;
            if (Call_Callback)
            {
                OnPlay();
            }
        }
        /// <summary>
        /// Starts a backward run from the end: the index goes to the last event, the timer to full,
        /// and negitive makes PreActionTimerLogic count down to below 0, where PostActionTimerLogic
        /// ends the run.
        /// </summary>
        public virtual void Reverse()
        {
            if (StepEvents.Length > 0)
            {
                ActiveStepEventIndex = StepEvents.Length-1;
            }
            Timer = ActivationTime;
            negitive = true;
            Play();
        }
        /// <summary>
        /// Jumps to a fixed step without playing: it positions the step event index, sets Timer to
        /// match, applies Logic once and leaves Active false. Example: ActivationTime 2 and Step
        /// 0.25 give Timer 0.5, and Logic derives step 0.25 again.
        /// </summary>
        public virtual void SetLerpStep(float Step)
        {
            Step = Mathf.Clamp01(Step);
            step = Step;
            if (StepEvents.Length > 0)
            {
                if (!negitive)
                {
                    ActiveStepEventIndex = StepEvents.Length - 1;
                    // Scans down from the last event and stops at the first whose StepTime exceeds
                    // step, or at -1 when all are at or below it.
                    while (ActiveStepEventIndex >= 0 && StepEvents[ActiveStepEventIndex].StepTime <= step)
                    {
                        ActiveStepEventIndex--;
                    }
                }
                else
                {

                    ActiveStepEventIndex = 0;
                    while (ActiveStepEventIndex < StepEvents.Length && StepEvents[ActiveStepEventIndex].StepTime >= step)
                    {
                        ActiveStepEventIndex++;
                    }
                }
            }
            Debug.Log(ActiveStepEventIndex + " Index");
            Timer = ActivationTime * step;
            Logic();
            // Cleared after Logic so Update does not keep moving the timer away from this
            // position.
            Active = false;
        }
        /// <summary>
        /// Starts playback from a given step. Going forward, the index lands on the first event
        /// whose StepTime exceeds step, so events at or before it do not fire again; going
        /// backward, it lands on the last event below step. Example: StepTimes 0.2, 0.5, 0.8 and
        /// Step 0.5 give index 2 forward and 0 backward. Call_Callback defaults to false, so
        /// OnPlayEvent is not raised by default.
        /// </summary>
        public void PlayFormStep(float Step, bool Forward = true, bool Call_Callback = false)
        {
            Step = Mathf.Clamp01(Step);
            step = Step;

            if (StepEvents.Length > 0)
            {
                if (!Forward)
                {
                    ActiveStepEventIndex = StepEvents.Length - 1;
                    while (ActiveStepEventIndex >= 0 && StepEvents[ActiveStepEventIndex].StepTime >= step)
                    {
                        ActiveStepEventIndex--;
                    }
                }
                else
                {
                    ActiveStepEventIndex = 0;
                    while (ActiveStepEventIndex < StepEvents.Length && StepEvents[ActiveStepEventIndex].StepTime <= step)
                    {
                        ActiveStepEventIndex++;
                    }
                }
            }

            Timer = ActivationTime * step;
            // negitive is the opposite of Forward, so Forward = true makes the timer run forward,
            // in the same sense as the index scan above.
            negitive = !Forward;
            Play(Call_Callback);
        }
        void Update()
        {
            // Nothing advances while inactive, so a paused lerper keeps its Timer and resumes from
            // there on Play.
            if (!Active)
            {
                return;
            }
            // Order matters: the timer moves first, Logic derives step from it, then step events
            // are compared against that fresh step.
            PreActionTimerLogic();
            Logic();
            PostActionTimerLogic();
        }
        public virtual void Logic()
        {
            // Example: ActivationTime 0.5 and Timer 0.125 give step 0.25. PreActionTimerLogic caps
            // Timer at the top, but on a backward run it can drop below 0 for one frame, and step
            // is negative that frame.
            step = Timer / ActivationTime;
        }
        public void PreActionTimerLogic()
        {
            if (!negitive)
            {
                Timer += Time.deltaTime;
            }
            else
            {
                Timer -= Time.deltaTime;
            }

            // Reaching the end either turns the run around for ping-pong or stops it.
            // PostActionTimerLogic then finishes the stop, raising OnDone or restarting when Loop
            // is set.
            if (Timer >= ActivationTime)
            {
                Timer = ActivationTime;

                if (PingPong)
                {
                    negitive = true;
                   
                }
                else
                {
                    Active = false;
                }

            }

        }
        void PostActionTimerLogic()
        {
            if (StepEvents.Length > 0) //if there are step events
            {
                if (!negitive)
                {
                    if (ActiveStepEventIndex < StepEvents.Length)
                    {
                        // Fires each step event from the current index while its StepTime is at
                        // most step, then advances past it.
                        while (ActiveStepEventIndex < StepEvents.Length && StepEvents[ActiveStepEventIndex].StepTime <= step)
                        {
                            StepEvents[ActiveStepEventIndex].myStepEvent.Invoke();
                            if (DEBUG)
                            {
                                Debug.Log(transform.name + " Fired Step event " + ActiveStepEventIndex);
                            }

                            ActiveStepEventIndex++;
                        }
                    }
                }
                else
                {
                    if (ActiveStepEventIndex < StepEvents.Length && ActiveStepEventIndex > -1)
                    {
                        // Mirror of the forward loop: fires events from the current index downward
                        // while their StepTime is at least step.
                        while (ActiveStepEventIndex > -1 && StepEvents[ActiveStepEventIndex].StepTime >= step)
                        {
                            StepEvents[ActiveStepEventIndex].myStepEvent.Invoke();
                            if (DEBUG)
                            {
                                Debug.Log(transform.name + " Fired Step event " + ActiveStepEventIndex);
                            }

                            ActiveStepEventIndex--;
                        }
                    }
                }
            }
            // At the end, ping-pong moves the index to the last event, ready for the backward
            // pass; otherwise the index goes back to 0 for the next run.
            if (Timer >= ActivationTime)
            {
                Timer = ActivationTime;
                if (PingPong)
                {
                    if (StepEvents.Length > 0)
                    {
                        ActiveStepEventIndex = StepEvents.Length -1;
                    }
                }
                else
                {
                    ActiveStepEventIndex = 0;
                }
            }
            // Running backward past 0 ends the run and flips the direction back to forward, so a
            // later Play starts forward.
            if (Timer < 0)
            {
                negitive = !negitive;
                Active = false;
                ActiveStepEventIndex = 0;
            }
            // A stopped run either restarts when Loop is set, without raising OnDone, or raises
            // OnDone; in both cases Timer returns to 0. Example: a forward run without ping-pong
            // ends with Timer 0 and index 0.
            if (!Active)
            {
                if (Loop)
                {
                    Active = true;
                }
                else
                {
                    OnDone();
                }
                Timer = 0;

            }
        }
        protected virtual void OnDone()
        {
            DIR = 1;
            OnDoneEvent.Invoke();
        }
        protected virtual void OnPlay()
        {
            OnPlayEvent.Invoke();
        }
        void OnValidate()
        {
            // OnValidate runs in the editor when inspector values change, so ticking Fire plays
            // the lerper at once.
            if (Fire)
            {
                Fire = false;
                Play();
            }

        }
    }
}
