/*
 * Pluggable yes/no test whose result picks a transition's true or false state.
 */
using UnityEngine;

public abstract class AI_Decision : ScriptableObject
{
    public abstract bool Decide(AI_StateController controller);
}
