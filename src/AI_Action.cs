/*
 * Pluggable step that an AI_State runs on its controller each update.
 */
using UnityEngine;

public abstract class AI_Action : ScriptableObject
{
    public abstract void Act(AI_StateController controller);
}
