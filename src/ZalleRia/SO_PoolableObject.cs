/*
 * Asset naming a prefab for PoolingService, which stores its pool slot in MyPoolIndex (-1 when
 * unregistered) and a prefab name hash in MyName.
 */
using UnityEngine;

namespace ZalleRia { 
[CreateAssetMenu (menuName = "ZalleRia/CORE/PoolableObject")]
public class SO_PoolableObject : ScriptableObject
{
	public GameObject Prefab;
	public int MyName;
	public int MyPoolIndex;

	public void Reset ()
	{
		MyPoolIndex = -1;
	}

	public int SetName ()
	{
		return MyName = Prefab.name.GetHashCode ();
	}

}
}
