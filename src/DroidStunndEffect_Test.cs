/*
 * Test driver: Space sets the Animator's Stun bool and starts a 3-second countdown, after which
 * the Idle bool is set.
 */
using UnityEngine;

public class DroidStunndEffect_Test : MonoBehaviour 
{
	private float _StunLifeSpan;

	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			//ACtivate stunStateFinal
			Animator animator = GetComponent<Animator>();
			animator.SetBool ("Stun", true);

			_StunLifeSpan = 3.0f;
		}

		if(_StunLifeSpan > 0)
		{
			_StunLifeSpan -= Time.deltaTime;
			if(_StunLifeSpan <= 0)
			{
				// Clamping to zero stops the countdown from firing again until Space restarts it.
				_StunLifeSpan = 0;

				//Deactivate StunState
				Animator animator = GetComponent<Animator>();
				animator.SetBool ("Idle", true);
			}
		}	
	}
}
