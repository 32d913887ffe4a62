/*
 * Stores FAQ entries; a header entry uses only q_key, and other entries hold a question key and an
 * answer key.
 */
using UnityEngine;

[System.Serializable]
public class FaqItem
{
    public string q_key;
    public string a_key;
    public bool is_header;

}


[CreateAssetMenu (menuName="Stormtrooper/FAQ/FaqData")]
public class FaqData : ScriptableObject {
    public FaqItem[] items;
}
