using UnityEngine;

/// <summary>
/// Shared float asset, referenced by FloatReference when it is not in constant mode.
/// </summary>
[CreateAssetMenu]
public class FloatVariable : ScriptableObject
{
    [SerializeField]
    public float Value;

    /// <summary>
    /// This dose nothing but let me write notes for the of next designer
    /// </summary>
    [SerializeField]
    [TextArea]
    private string DeveloperNotes = "Someone was to lazy to tell you what this dose, They suck";

}
