/*
 * Shows a stun effect through the parent's Animator. ActivateStunState arms a timer. The first
 * Update with time left fires the Stun trigger, turns on the child lightning bolts and plays a
 * sound. The first Update after the timer runs out puts the bolts back into manual mode and hides
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DroidsStunndEffect : MonoBehaviour 
{
	//EXPOSED FIELDS
	public float StunStateDuration = 2.0f;
	

	//PRIVATE FIELDS
	private Animator _Animator;
	private List<LightningBoltScript> _LightningBoltList;
	private float _Timer;
	private bool _StunActive;

	void Start () 
	{
		_Animator = transform.parent.gameObject.GetComponent<Animator>();
		// Without an Animator on the parent, the object turns itself off, so Update does not run.
		if(_Animator == null)
		{
			gameObject.SetActive(false);
		}

		//Get mumble life bolt
		_LightningBoltList = new List<LightningBoltScript>(transform.childCount);
		// Only direct children are scanned, and children without a LightningBoltScript are
		// skipped.
		for (int i = 0; i < transform.childCount; i++) 
		{
			LightningBoltScript lBoltScript = transform.GetChild(i).gameObject.GetComponent<LightningBoltScript>();
			if(lBoltScript != null)
			{
				_LightningBoltList.Add(lBoltScript);
			}
		}
	}

	void Update () 
	{
		if(_Timer > 0)
		{
			_Timer -= Time.deltaTime;

			if(!_StunActive)
			{
				_StunActive = true;
				
				//Stun animation
				_Animator.SetTrigger("Stun");

				//Active Mumble Bolt
				for (int i = 0; i < _LightningBoltList.Count; i++) 
				{
					_LightningBoltList[i].gameObject.SetActive(true);
					_LightningBoltList[i].ManualMode = false;
				}

				//Turn On Sound
				SoundService.Play("Stun");
			}
		}
		else
		{
			if(_StunActive)
			{
				_StunActive = false;

				//Deactive bolts
				for (int i = 0; i < _LightningBoltList.Count; i++) 
				{
					_LightningBoltList[i].ManualMode = true;
					_LightningBoltList[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public void ActivateStunState()
	{
		// Calling this during an active stun only extends the timer; the trigger, bolts and sound
		// are not repeated.
		_Timer = StunStateDuration;
	}
}
