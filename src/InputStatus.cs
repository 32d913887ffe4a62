using UnityEngine;
using UnityEngine.UI;           // So I can use text element

/// <summary>
/// Clears the attached Text on Awake; a Text component is required.
/// </summary>
public class InputStatus : MonoBehaviour {

    Text text;
    string[] jnames;        // joystick names

    private void Awake() {
        text = GetComponent<Text>();
        text.text = string.Empty;
    }

	// Use this for initialization
	void Start () {
    }

    // Update is called once per frame
    void Update()  {        
    }
}
