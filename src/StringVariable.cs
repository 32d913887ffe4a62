using UnityEngine;

/// <summary>
/// Shared string asset used by StringReference.
/// </summary>
[CreateAssetMenu]
public class StringVariable : ScriptableObject
{
    public string Value;

    /// <summary>
    /// This dose nothing but let me write notes for the of next designer
    /// </summary>
    [SerializeField]
    [TextArea]
    private string DeveloperNotes = "Someone was to lazy to tell you what this dose, They suck";
}
