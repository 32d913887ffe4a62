using UnityEngine;

namespace ZalleRia
{
    /// <summary>
    /// Empty base asset type.
    /// </summary>
    public class SO_ENUM : ScriptableObject
    {

    }
}
