using UnityEngine;
using UnityEngine.UI;


public class CalibrateProto : MonoBehaviour {
    public GameObject uiBlocker;
    public InputField hlrField;
    public Slider hlrSlider;
    public InputField hudField;
    public Slider hudSlider;
    // Use this for initialization
    void Start () {
        // The blocker starts hidden, so the panel appears only after show() is called.
        hide();
    }

    // Update is called once per frame
    void Update () {
    }


    public void show(){
        uiBlocker.SetActive(true);
    }

    public void hide(){
        uiBlocker.SetActive(false);
    }
}
