/*
 * Drives a trooper enemy through crouch, stand and fire animations on random real-time intervals,
 * and shoots the player on some stands. Update runs the shared enemy logic and then updateAnim,
 * but only while HitPoints is above zero. animateDead switches to the hit animation and removes
 * the collider.
 */
using UnityEngine;

public class AttackTrooper : AttackEnemy
{
	
	private enum AnimState
	{
		CROUCH,	STAND, HIT	
	};
	
	private Animator anim;
	
	private AnimState animState;

	private float timeAnimChanged;
	
	private float animDuration;

	
	private int hitHash = Animator.StringToHash("bHit");		
	private int crouchToStandHash = Animator.StringToHash("bCrouchToStand");	
	private int standToCrouchHash = Animator.StringToHash("bStandToCrouch");	
	private int standToFireHash = Animator.StringToHash("bStandToFire");	

	void Start()
	{
		anim = GetComponent<Animator>();
		
		timeAnimChanged = Time.realtimeSinceStartup;

		animDuration = Random.Range(0.5f,3f);
	}
	
	void Update()
	{
		update();
	}
	
	protected override void update()
	{
		// Once dead, neither the base logic nor the animation runs, so the HIT state never reaches
		// the switch below.
		if( HitPoints<=0 )
			return;

		base.update();
			
		updateAnim();
	}
	
	private void updateAnim()
	{
		float timeDiff = Time.realtimeSinceStartup - timeAnimChanged;
		
		if( timeDiff<animDuration )
			return;
		
		timeAnimChanged = Time.realtimeSinceStartup;
		
		// Triggers are cleared and the timer restarted even when the finished-attack check
		// returns, so a standing trooper rechecks every interval and stays standing.
		clearTriggers();
		
		// if attack is finished, probably need to stop firing...
		if( Attack.Instance.Finished && animState==AnimState.STAND )
			return;
		
		// change animation
		switch( animState )
		{
		case AnimState.CROUCH:
			anim.SetTrigger(crouchToStandHash);	
			animDuration = Random.Range(0.5f,2f);
			animState = AnimState.STAND;
			break;
		
		case AnimState.STAND:
			// A stand is settled by a coin flip: crouch again, or fire. Firing flashes red, starts
			// the fire animation and applies damage 0.2 s later. Both paths end in CROUCH.
			if( Random.value<0.5f ) 
			{
				anim.SetTrigger(standToCrouchHash);	
				animDuration = Random.Range(0.5f,3f);
				animState = AnimState.CROUCH;
				break;
			}
			else
			{
				BlingMaster.PlayBling("ShowRedFlash",  Attack.Instance.RedFlash);
				anim.SetTrigger(standToFireHash);
				animDuration = Random.Range(2f,3f);
				animState = AnimState.CROUCH;
				Invoke("damagePlayer",0.2f);
				break;
			}
		}
	}
	
	private void clearTriggers()
	{
		anim.SetBool("bHit",false);		
		anim.SetBool("bCrouchToStand",false);
		anim.SetBool("bStandToCrouch",false);
		anim.SetBool("bStandToFire",false);
	}
	
	protected override void animateDead()
	{
		killTargets();
		
		anim.SetTrigger(hitHash);
		
		animState = AnimState.HIT;

		BoxCollider b = gameObject.GetComponent<BoxCollider>();
		if( b!=null )
		{
			Destroy(b);
		}
	}
	
	
	private void damagePlayer()
	{
		Attack.DamagePlayer( Attack.Instance.DamagePerShot_Trooper );
	}
	
	
}
