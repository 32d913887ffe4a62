/*
 * Mirrors a ColorPicker's value onto the sibling Image: Awake subscribes to onValueChanged,
 * OnDestroy unsubscribes, and the Image changes color only when the picker raises a change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class ColorImage : MonoBehaviour
{
    public ColorPicker picker;
    Image image;
    void Awake()
    {
        image = GetComponent<Image>();
        picker.onValueChanged.AddListener(ColorChanged);
    }

    void OnDestroy()
    {
        picker.onValueChanged.RemoveListener(ColorChanged);
    }

    private void ColorChanged(Color newColor)
    {
        image.color = newColor;
    }
}
