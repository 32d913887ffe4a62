/*
 * MonoBehaviour that drives an AI_State graph: each frame it runs the overridable update() hook,
 * then, only if aiActive, ticks currentState, which may replace currentState through
 * TransitionToState.
 */
using UnityEngine;

public class AI_StateController : MonoBehaviour
{
    public Transform Target;

    public AI_State currentState;
    public AI_State startState;

    public bool aiActive;
    /// <summary>
    /// Marker state: a transition that targets it leaves currentState unchanged.
    /// </summary>
    public AI_State remainState;

    public bool done = false;

    void Awake ()
    {

    }

    public virtual void SetUpAI()
    {
        aiActive = true;
    }

    public void Update ()
    {
        update();
        if (!aiActive)
            return;

        if (currentState != null)
        {
            currentState.UpdateState(this);
            
        }
        else
        {
            Debug.Log(transform.name + " AI State == NULL !!!");
        }
    }

    public virtual void update()
    {
    }

    public virtual void TransitionToState(AI_State nextState)
    {
        if (nextState != remainState)
        {
            currentState = nextState;
            
        }
    }
}
