/*
 * Holds an enemy's hit points and its paired A and B target quads, and turns a shot into damage
 * according to how close the nearest pair currently sits. reset restores hit points and clears the
 * pairs. The next Update collects the Target_ children by name, and tapped measures them. Dying
 * hides and forgets all targets, and later shots return false.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AttackEnemy : MonoBehaviour
{
	protected float HitPoints;
	public float HitPointsBase = 1.0f;
	public Vector3 TargetOffset;
	bool bGotTargets;

	List<GameObject> listTargetsA = new List<GameObject>();
	List<GameObject> listTargetsB = new List<GameObject>();

	public void reset()
	{
		HitPoints = HitPointsBase;
		listTargetsA = new List<GameObject>();
		listTargetsB = new List<GameObject>();
		bGotTargets = false;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		update();
	}

	/// <summary>
	/// Collects targets once, on the first update after reset, so quads attached right after reset
	/// are found; a dead enemy skips it.
	/// </summary>
	protected virtual void update()
	{
		if( HitPoints <= 0 ) return;

		if( !bGotTargets )
		{
			bGotTargets = true;
			getTargets();
		}
	}

	void getTargets()
	{
		for( int ii = 0 ; ii < transform.childCount ; ii++ )
		{
			Transform child = transform.GetChild( ii );
			GameObject goChild = child.gameObject;

			if( goChild.name.Contains( "Target_" ) )
			{
				//Make sure targets are enabled
				child.gameObject.SetActive( true );

				//GET RADIAL FROM NAME
				int iUnderscoreLast = goChild.name.LastIndexOf( "_" );
				string strRadialPart = goChild.name.Substring( 0, iUnderscoreLast );

				//GET A SIDE TARGET
				{
					Transform tSideA = FindTransform.findChild( transform, strRadialPart + "_A" );
					listTargetsA.Add( tSideA.gameObject );
					AttackTarget ATA = tSideA.gameObject.GetComponent<AttackTarget>();
					ATA.reset();
				}

				//GET B SIDE TARGET
				{
					Transform tSideB = FindTransform.findChild( transform, strRadialPart + "_B" );
					listTargetsB.Add( tSideB.gameObject );
					AttackTarget ATB = tSideB.gameObject.GetComponent<AttackTarget>();
					ATB.reset();
				}
			}
		}
	}

	public bool tapped()
	{
		//If this enemy is dead, do nothing
		if( HitPoints <= 0 ) return false;

		//Some enmies have one "target" and others don't - this is more confusing than clarifying...
		if( listTargetsA.Count == 0 )
		{
			Debug.LogWarning( "AttackEnemy " + gameObject.name + " has no targets!" );
			return false;
		}

		//Get the closest pair of sides
		float fDistClosest = 99999.9f;
		int iClosestPair = 0;
		for( int ii = 0 ; ii < listTargetsA.Count ; ii++ )
		{
			GameObject goA = listTargetsA[ii];
			GameObject goB = listTargetsB[ii];

			float fDist = Vector3.Distance( goA.transform.position, goB.transform.position );
			if( fDist < fDistClosest )
			{
				fDistClosest = fDist;
				iClosestPair = ii;
			}
		}

		//Stats for the targets
		GameObject goOnA = listTargetsA[iClosestPair];
		GameObject goOnB = listTargetsB[iClosestPair];
		float fDistTargets = Vector3.Distance( goOnA.transform.position, goOnB.transform.position );
		AttackTarget ATSideA = goOnA.GetComponent<AttackTarget>();
		AttackTarget ATSideB = goOnB.GetComponent<AttackTarget>();

		//Damage enemy!
		float fDistFracAB = fDistTargets / (2 * ATSideA.MoveAmplitude);
		float fDamageToEnemy = 0;
		if( fDistFracAB <= 0.1f )
		{
			fDamageToEnemy = 1;
		}
		else if( fDistFracAB <= 0.25f )
		{
			fDamageToEnemy = 0.34f;
		}

		HitPoints -= fDamageToEnemy;
		Debug.Log( "DistFrac = "+fDistFracAB + " Damage to enemy = "+ fDamageToEnemy +", Hit Points remaining = "+ HitPoints );

		//Check for dead
		if( HitPoints <= 0 )
		{
			HitPoints = 0;
			animateDead();
			return true;
		}

		return false;
	}

	protected virtual void animateDead()
	{
		killTargets();

	}

	/// <summary>
	/// Clearing the lists means later tapped calls on a living enemy warn and return false.
	/// </summary>
	public void killTargets()
	{
		for( int ii = 0 ; ii < listTargetsA.Count ; ii++ )
		{
			listTargetsA[ii].SetActive( false );
			listTargetsB[ii].SetActive( false );
		}
		listTargetsA.Clear();
		listTargetsB.Clear();
	}
}
