/*
 * On Awake, instantiates OBJ as a child of this object.
 */
using UnityEngine;

public class QuickSpwan : MonoBehaviour {

	public GameObject OBJ;


	void Awake()
	{
		Instantiate(OBJ,transform);

	}
}
