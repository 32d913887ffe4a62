using UnityEngine;

public class ColorPickerTester : MonoBehaviour {

    public Renderer renderer;

    public ColorPicker picker;

	// Use this for initialization
	void Start () {

        picker.onValueChanged.AddListener(color =>
        {
            renderer.material.color = color;
        });

        // Applies the starting color once; the listener handles only later changes.
        renderer.material.color = picker.CurrentColor;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
