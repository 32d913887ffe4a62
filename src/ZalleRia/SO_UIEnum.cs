/*
 * Asset holding a prefab and a container reference, with no behaviour of its own.
 */
using UnityEngine;

namespace ZalleRia { 
[CreateAssetMenu (menuName = "ZalleRia/CORE/UI/Enum")]
public class SO_UIEnum : ScriptableObject
{
	public GameObject prefab;
	public GameObject container;
	
}
}
