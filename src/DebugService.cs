/*
 * Keeps one scene-persistent debug object, destroying later copies, and each frame writes a
 * smoothed frames-per-second figure to fpsText.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class DebugService : MonoBehaviour
{
    private static DebugService instance = null;

    public Text fpsText;
    private float deltaTime = 0.0f;

    public Button moreButton;
    public Button lessButton;
    public GameObject morePanel;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyObject(gameObject);
        }
    }

    void Start()
    {
    }

    void Update()
    {
        displayFPS();
    }

    void displayFPS()
    {
        // An exponential moving average that weights each new frame at 0.1. A running 0.020 s and
        // a 0.030 s frame give 0.021 s, which shows as 47 fps after truncation.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;

        int fpsInt = (int)fps;

        fpsText.text = fpsInt.ToString();
    }
}
