/*
 * Loads the scene named in SceneName, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuickSceneLoad : MonoBehaviour
{
    public string SceneName = string.Empty;

    public void LoadScene()
    {
        SceneManager.LoadScene(SceneName);
    }
}
