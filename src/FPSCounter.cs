using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour {

    public Text FPSText;
    private float deltaTime = 0.0f;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {

        // Exponential smoothing: each frame moves 10% toward the new frame time, so a jump from 16
        // ms to 33 ms shows about 17.7 ms after one frame.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        FPSText.text = text;

	}
}
