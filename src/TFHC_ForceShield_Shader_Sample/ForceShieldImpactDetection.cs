using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample
{
/// <summary>
/// Feeds hit position and hit time to the shield shader. The timer runs in milliseconds, from 500
/// down to 0.
/// </summary>
public class ForceShieldImpactDetection : MonoBehaviour {

	float hitTime = 0;
	Material mat;

	void Start ()
	{
		mat = GetComponent<Renderer>().material;
	}

	void Update ()
	{
		if (hitTime > 0) //We are hit, so lets decrease the timer
		{
			hitTime -= Time.deltaTime*1000;
			if (hitTime < 0) { hitTime = 0; } //set Min to 0
			mat.SetFloat("_HitTime", hitTime); //update shader's hitime
		}
	}

	void OnCollisionEnter (Collision collision)
	{

		// Each contact overwrites the position, so the last contact point is the one kept.
		foreach (ContactPoint contact in collision.contacts)
		{
			mat.SetVector("_HitPosition", transform.InverseTransformPoint(contact.point)); //update shader hit position to the collision contact point position (Note: Which is the closest one for multiple collisions (won't support it))
			hitTime = 500; //set counter
			mat.SetFloat("_HitTime", hitTime);
		}

	}
}
}
