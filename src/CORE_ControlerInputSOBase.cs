/*
 * Base input asset whose Initialize subscribes UpdateController to the Update delegate; CleanUp
 * drops all subscribers; subclasses override the polling.
 */
using UnityEngine;

public class CORE_ControlerInputSOBase : ScriptableObject
{
    public bool DEBUG_INPUT;

    public System.Action Update;

    public void CleanUp()
    {
        Update = null;
    }

    public virtual void Initialize()
    {
        Debug.Log("Linked to update");
        Update += UpdateController;
    }

    public virtual void UpdateController()
    {
    }
}
