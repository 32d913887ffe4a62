using UnityEngine;

/// <summary>
/// Shared int asset, referenced by IntRefrence when it is not in constant mode.
/// </summary>
[CreateAssetMenu]
public class IntVariable : ScriptableObject
{
    [SerializeField]
    public int Value;

    /// <summary>
    /// This dose nothing but let me write notes for the of next designer
    /// </summary>
    [SerializeField] [TextArea]
    private string DeveloperNotes = "Someone was to lazy to tell you what this dose, They suck";
}
