/*
 * On Awake, finds Vuforia's non-public AttachVuforiaToMainCamera through reflection and
 * unsubscribes it from SceneManager.sceneLoaded, so loading a scene no longer calls it; any
 * failure is logged as a warning.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using System.Reflection;

namespace ZalleRia
{
    public class AR_Service : MonoBehaviour
    {
        private void Awake()
        {
            try
            {
                EventInfo einfo = typeof(SceneManager).GetEvent("sceneLoaded");
                System.Type handlerType = einfo.EventHandlerType;
                MethodInfo attachVuforia = typeof(VuforiaRuntime).GetMethod("AttachVuforiaToMainCamera", BindingFlags.NonPublic | BindingFlags.Static);
                // A delegate over the same static method compares equal to the subscribed one, so
                // the -= removes it.
                System.Delegate d = System.Delegate.CreateDelegate(handlerType, attachVuforia);
                SceneManager.sceneLoaded -= d as UnityEngine.Events.UnityAction<Scene, LoadSceneMode>;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Cant remove the AttachVuforiaToMainCamera action: " + e);
            }
        }
    }
}
