/*
 * On start, clears the mission container's setUp flag and loads the scene named in SceneToLoad.
 */
using ZalleRia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;

public class AR_MissionStart : MonoBehaviour
{
    public ARMissionContainer MissionContainer;

    public string SceneToLoad = "AR_MissionGrid";
    void Start()
    {
        MissionContainer.setUp = false;
        SceneManager.LoadScene(SceneToLoad);
    }

}
