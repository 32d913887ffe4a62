using UnityEngine;

/** Put this script on a UI Widget to cast a raycast ray to STOP it from blocking the other UI that needs input.
    The parent object can still get input changed, but they now get a CASTED ray
*/

public class UIBlocker : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Registers with TapService2D. The tap handlers are empty virtuals for subclasses to
        // override.
        TapService2D.Subscribe(this.gameObject);
    }

    public virtual void tapUpOff()
    {
    }

    public virtual void tapUpOn()
    {
    }

    public virtual void tapDownOn()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
