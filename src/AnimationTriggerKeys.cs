/*
 * Asset that stores an editable array of string keys.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ZalleRia/CORE/Animation/TriggerKeyHolder")]
public class AnimationTriggerKeys : ScriptableObject
{
    public string[] Keys;
}
