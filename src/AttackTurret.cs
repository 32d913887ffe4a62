/*
 * Runs a turret enemy that alternates between idle and firing on real-time intervals, damaging the
 * player one second into each shot, until it is destroyed. The Animator comes from
 * goAnimatorObject rather than this object.
 */
using UnityEngine;

public class AttackTurret : AttackEnemy
{
	
	private enum AnimState
	{
		IDLE, FIRE, DESTROY
	};
	
	private Animator anim;
	
	public GameObject goAnimatorObject;	// HACK

	private AnimState animState;

	private float timeAnimChanged;
	
	private float animDuration;

	void Start()
	{
		anim = goAnimatorObject.GetComponent<Animator>();
		
		timeAnimChanged = Time.realtimeSinceStartup;
		
		// just to set up first trigger change...
		animDuration = 3f;
	}
	
	void Update()
	{
		update();
	}
	
	protected override void update()
	{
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
		
		// if attack is finished, probably need to eventually stop firing...

		if( Attack.Instance.Finished && animState==AnimState.DESTROY )
			return;
		
		
		// change animation
		clearTriggers();
		
		switch( animState )
		{
		case AnimState.IDLE:
			// When the attack has finished, the turret stays IDLE and rechecks each interval,
			// since the timer was already restarted.
			if( !Attack.Instance.Finished )
			{
				anim.SetBool("Fire",true);			
				animDuration = Random.Range(2,2.01f);
				animState = AnimState.FIRE;
				Invoke("damagePlayer",1f);
			}

			break;
		
		case AnimState.FIRE:
			animState = AnimState.IDLE;
			// The idle gap between shots is drawn from the attack's turret delay range.
			animDuration = Random.Range(Attack.Instance.TurretShotMinDelay, Attack.Instance.TurretShotMaxDelay);
			break;
		}
	}

	private void clearTriggers()
	{
		anim.SetBool("Fire",false);		
		anim.SetBool("Destroy",false);		
	}
	
	protected override void animateDead()
	{
		killTargets();
		
		anim.SetBool("Destroy",true);			

		anim.SetBool("Fire",false);
		
		animState = AnimState.DESTROY;
		
		BoxCollider b = gameObject.GetComponent<BoxCollider>();
		if( b!=null )
		{
			Destroy(b);
		}
	}
	
	private void killExplosion()
	{
	}
	
	private void damagePlayer()
	{
		// This uses integer division. DamagePerShot_Turret 6 at Difficulty 3 gives 1+18/9 = 3. At
		// Difficulty 1 it gives 1+6/9 = 1.
		int damage = 1 + (Attack.Instance.DamagePerShot_Turret * Attack.Difficulty)/9;
		
		Attack.DamagePlayer(damage);
	}
	
	
}
