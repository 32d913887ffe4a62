/*
 * Removes its GameObject a set number of seconds after it starts.
 */
using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample
{
public class ForceShieldDestroyBall : MonoBehaviour {

	public float lifetime = 5.0f;

	void Start ()
	{
		Destroy(this.gameObject, lifetime);
	}
}
}
