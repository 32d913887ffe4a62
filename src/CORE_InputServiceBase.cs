/*
 * Drives a ControlerInput asset: Initialize on Awake, CleanUp on every disable, Initialize again
 * on the enable after that, and its Update event is invoked every frame.
 */
using UnityEngine;


public class Core_InputServiceBase : MonoBehaviour
{
    public CORE_ControlerInputSOBase ControlerInput;
    public CORE_BaseScene MyScene;
    private bool cleanedUp;

    private void Awake()
    {
        ControlerInput.Initialize();
    }
    private void OnEnable()
    {
        // Skips the first enable, which follows Awake, so setup does not run twice.
        if (cleanedUp)
        {
            ControlerInput.Initialize();
            cleanedUp = false;
        }
    }
    private void OnDisable()
    {
        ControlerInput.CleanUp();
        cleanedUp = true;
    }

    public virtual void Update()
    {
        ControlerInput.Update.Invoke();
    }
}
