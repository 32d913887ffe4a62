using System;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable, so the event can be wired up in the inspector.
/// </summary>
[Serializable]
public class ColorChangedEvent : UnityEvent<Color> { }
public class HSVChangedEvent : UnityEvent<float, float, float> { }

/// <summary>
/// Holds the picked color; setting CurrentColor raises onValueChanged with the new color.
/// </summary>
public class ColorPicker : MonoBehaviour
{
    public ColorChangedEvent onValueChanged = new ColorChangedEvent();

    [SerializeField]
    private Color currentColor = Color.white;

    public Color CurrentColor
    {
        get { return currentColor; }
        set
        {
            currentColor = value;
            onValueChanged.Invoke(value);
        }
    }
}
