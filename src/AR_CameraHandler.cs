using System.Reflection;
using UnityEngine.SceneManagement;
using Vuforia;

using System;
using UnityEngine;

// remove action added to main camera in vuforia that removes Tracking directly after new scene is loaded.
public class AR_CameraHandler : MonoBehaviour
{
    /// <summary>
    /// Awake runs before later scene loads, so the handler is gone before it can fire.
    /// </summary>
    void Awake()
    {
        try
        {
            var eventInfo = typeof(SceneManager).GetEvent("sceneLoaded");
            var handlerType = eventInfo.EventHandlerType;
            var method = typeof(VuforiaRuntime).GetMethod("AttachVuforiaToMainCamera", BindingFlags.Static | BindingFlags.NonPublic);
            // A delegate on the same static method compares equal, so removal matches the handler
            // Vuforia added.
            var action = Delegate.CreateDelegate(handlerType, method);

            // The cast through object is needed because CreateDelegate returns a plain Delegate.
            SceneManager.sceneLoaded -= (UnityEngine.Events.UnityAction<Scene, LoadSceneMode>)(object)action;
        }
        catch (Exception e)
        {
            // A renamed or missing method makes CreateDelegate throw, and then only a warning is
            // logged.
            Debug.LogWarning("Cant remove the AttachVuforiaToMainCamera action: " + e);
        }
    }
}
