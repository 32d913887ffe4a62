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
