/*
 * Abstract asset turning an input service and scene into a float.
 */
using UnityEngine;

public abstract class CORE_InputActionBase : ScriptableObject
{
    public abstract float Action(Core_InputServiceBase input, CORE_BaseScene scene);
}
