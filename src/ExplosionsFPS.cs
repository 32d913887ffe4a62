/*
 * Counts frames over windows of about one second and draws the last window's count in the top-left
 * corner as an FPS label.
 */
using UnityEngine;

public class ExplosionsFPS : MonoBehaviour
{
    float timeleft;
    float fps;
    int frames;
 readonly   private GUIStyle guiStyleHeader = new GUIStyle();
    void Awake()
    {
        guiStyleHeader.fontSize = 14;
        guiStyleHeader.normal.textColor = new Color(1.0f, 1.0f, 1.0f);
    }
    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 30, 30), "FPS: " + (int)fps, guiStyleHeader);
    }
    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        frames++;
        // timeleft starts at 0, so the first frame already publishes fps = 1; after that each
        // window lasts about a second, and 60 frames in it show 60.
        if (timeleft <= 0.0)
        {
            fps = (float)frames;
            timeleft = 1f;
            frames = 0;
        }
    }
}
