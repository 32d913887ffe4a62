/*
 * Polls the Animator's Stun bool each frame. On each change from false to true, it starts the
 * sibling DroidsStunndEffect once and plays two configured sounds.
 */
using UnityEngine;

public class DroidStunState : MonoBehaviour
{
	//Experssed Fields
	[SerializeField]
	private string _DroidStunned_Sound_1;
	[SerializeField]
	private string _DroidStunned_Sound_2;

	[SerializeField]
	private Animator _Animator;

	private bool _StunEffectStarted;
	private DroidsStunndEffect _DroidsStunndEffect;

	void Start () 
	{
		_DroidsStunndEffect = GetComponent<DroidsStunndEffect>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Start Droid Stunned
		if(_Animator.GetBool("Stun"))
		{
			if(!_StunEffectStarted)
			{
				_StunEffectStarted = true;
				_DroidsStunndEffect.ActivateStunState();

				//Plat stunned sound
				SoundService.Play(_DroidStunned_Sound_1);
				SoundService.Play(_DroidStunned_Sound_2);
			}
		}
		else
		{
			// Clearing the flag rearms it, so the next stun fires again.
			_StunEffectStarted = false;
		}
	}
}
