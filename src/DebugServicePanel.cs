/*
 * Every frame, rebuilds the output text from a fixed build label followed by the debug strings of
 * VideoService and ZalleRia.ServerService.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugServicePanel : MonoBehaviour
{

    public Text outputText;
	void Start () {
	
	}
	
	void Update ()
    {
        string output = "Stormtrooper Build 1.0.26\n\n";
        output += VideoService.DebugString();
        output += ZalleRia.ServerService.DebugString();

        this.outputText.text = output;
	}
}
