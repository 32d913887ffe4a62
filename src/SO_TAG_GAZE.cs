/*
 * Tag asset type creatable from the asset menu, deriving from SO_TAG.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ZalleRia/CORE/Utility/Tag/GazeTarget")]
public class SO_TAG_GAZE : SO_TAG{

}
