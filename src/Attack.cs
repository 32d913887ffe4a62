/*
 * Runs one attack round as a Unity component. On Start it reads the active tile, or testTile when
 * there is no controller, and gathers or spawns enemies according to the tile's ObjectiveInfo
 * type. It then attaches an A and B target pair to each enemy and starts the round timer. Shots
 * arrive through the right-input event, the Space key or the static Shoot; each is rate-limited
 * and hits a random enemy, whose AttackEnemy decides the damage. The round is won once
 * iEnemiesToKill enemies have died, and lost on timeout, zero hit points or fall back. Static
 * accessors route through the single live instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Attack : MonoBehaviour
{
/*
	*	Configure the variables below to change the behavior of this micro-action!
	*/

	//MISC
	[Header( "MISC" )]
	public float TimeBetweenShots = 1.0f;
	/// <summary>
	/// Starting move time for targets; addTargetToEnemy adds jitter, subtracts a difficulty term
	/// and passes the reciprocal to initMotion.
	/// </summary>
	public float TargetBaseMoveTime = 2.5f;

	//Squad
	[Header( "Squad" )]
	public int EnemyCountMininum = 3;
	/// <summary>
	/// Bounds for squadTroopCount; the final squad size is also capped by the number of markers on
	/// the tile.
	/// </summary>
	public int EnemyCountMaximum = 7;
	public int DamagePerShot_Trooper = 1;

	//Turret
	[Header( "Turret" )]
	public int DamagePerShot_Turret = 4;
	public float TurretShotMinDelay = 2.0f;
	public float TurretShotMaxDelay = 2.0f;

	//Targets
	[Header( "Targets" )]
	public float TargetScale = 0.75f;

	//NEEDED LISTS
	List<GameObject> listEnemies;
	/// <summary>
	/// Marker objects found under the tile's Objects child; replaceMarkers hides them all and
	/// OnDestroy shows them again.
	/// </summary>
	List<GameObject> listMarkers;

	//TRANSFORMS
	Transform tAttackRoot;
	Transform tAttackElements;

	//TARGET OFFSETS FROM PLATE TO MAP TO ENEMY
	Vector3[] TargetOffsets;

	//VARIABLES
	int iEnemiesDead;
	/// <summary>
	/// Set to the enemy count at the end of replaceMarkers; the round is won when iEnemiesDead
	/// reaches it.
	/// </summary>
	int iEnemiesToKill;
	/// <summary>
	/// True only for squad tiles, whose troopers are spawned by this class and so are destroyed in
	/// OnDestroy; enemies authored on the tile are left in place.
	/// </summary>
	bool bDestroyEnemiesOnExit;
	/// <summary>
	/// refreshHealthPips and getPip assume ten pips, matching this starting value.
	/// </summary>
	int playerHitPointsStart = 10;
	bool bGodMode = false;

	//MICRO ACTION VARIABLES
	MicroActionLogic MAL;
	/// <summary>
	/// Set the moment a round is decided, before any delayed cleanup, so later damage and timeouts
	/// are ignored.
	/// </summary>
	public bool Finished;
	public GameObject EnemyTrooper;
	public GameObject testTile;
	public GameObject BlasterQuadHolder;
	public GameObject RedFlash;
	public GameObject HealthPips;
	/// <summary>
	/// Offset given to every spawned squad trooper's targets; addTargetToEnemy treats it as a
	/// camera-space direction.
	/// </summary>
	public Vector3 toTrooper;

	/// <summary>
	/// Set by the first Awake; the static members dereference it, so they need a live instance
	/// whose Start has already run.
	/// </summary>
	static Attack instance = null;

	// Singleton DP
	public static Attack Instance
	{
		get
		{
			return instance;
		}
	}


	// Use this for initialization
	void Awake()
	{
		if( instance != null )
		{
			// A second Attack removes only this component, so the first instance stays the
			// singleton.
			DestroyObject( this );
			return;
		}
		instance = this;
	}

	void OnDestroy()
	{
		Debug.Log( "Attack DESTROYED!" );

		// Unsubscribing keeps the input event from calling into a destroyed component.
		MAL.RightInputButton -= shoot;
		if( bDestroyEnemiesOnExit )
		{
			for( int ii = 0 ; ii < listEnemies.Count ; ii++ )
			{
				if( listEnemies[ii] != null )
					DestroyObject( listEnemies[ii] );
			}
		}
		listEnemies.Clear();


		// Restores the markers that replaceMarkers hid at the end of setup.
		for( int ii = 0 ; ii < listMarkers.Count ; ii++ )
		{
			if( listMarkers[ii] != null )
				listMarkers[ii].SetActive( true );
		}
	}


	int playerHitPoints;
	/// <summary>
	/// Order matters: MAL is fetched before SetUp and before any difficulty reads, findTransforms
	/// must precede addTargets, and replaceMarkers fills listEnemies and TargetOffsets, which
	/// addTargets consumes.
	/// </summary>
	void Start()
	{
		// The null check keeps the shoot handler from being subscribed a second time if MAL is
		// already set.
		if( MAL == null )
		{
			MAL = GetComponent<MicroActionLogic>();
			MAL.RightInputButton += shoot;
		}

		MAL.SetUp();

		beginTimerCountdown();

		playerHitPoints = playerHitPointsStart;
		findTransforms();
		replaceMarkers();
		addTargets();
		iEnemiesDead = 0;
		timeLastShot = 0;
		refreshHealthPips();
	}

	void Update()
	{
		// Space goes through the same rate-limited path as the right input button.
		if( Input.GetKeyDown( KeyCode.Space ) )
			Shoot();
	}

	void findTransforms()
	{
		tAttackRoot = transform;
		tAttackElements = FindTransform.findChild( tAttackRoot, "MicroActionElements" );
	}

	int squadTroopCount()
	{
		//Defaults
		int iTroopersInSquad = EnemyCountMaximum - EnemyCountMininum;
		// Integer division scales the spread with difficulty; with minimum 3, maximum 7 and
		// difficulty 5, 4*5/9 gives 2.
		int iSpread = iTroopersInSquad * MAL.Difficulty / 9;

		// The int overload of Random.Range excludes its upper bound, so that example yields 3 or
		// 4; a zero spread yields the minimum.
		int iEnemies = UnityEngine.Random.Range( EnemyCountMininum, EnemyCountMininum + iSpread );
		// Takes effect only for a large difficulty, e.g. difficulty 14 gives a spread of 6 and a
		// possible 8, which is cut to 7.
		if( iEnemies > EnemyCountMaximum )
			iEnemies = EnemyCountMaximum;

		return iEnemies;
	}

	void replaceMarkers()
	{
		listEnemies = new List<GameObject>();

		MicroActionController MAC = MAL.MAC;
		GameObject tileMap = null;

		// Without a controller the scene runs on its own against testTile.
		if( MAC == null )
		{
			tileMap = testTile;
		}
		else
		{
			tileMap = MAC.ActiveTile;
		}

		listMarkers = new List<GameObject>();

		Transform tObjects = FindTransform.findChild( tileMap.transform, "Objects" );
		Transform tObjectives = FindTransform.findChild( tileMap.transform, "Objectives" );

		// Only direct children named exactly Marker become spawn points.
		for( int ii = 0 ; ii < tObjects.childCount ; ii++ )
		{
			Transform childOn = tObjects.GetChild( ii );
			if( childOn.gameObject.name == "Marker" )
			{
				listMarkers.Add( childOn.gameObject );
			}
		}

		//Jumble 'em up
		UnityEngine.Random.InitState( (int)Time.realtimeSinceStartup );
		// After seeding from real time, each position is swapped with a random one, so the markers
		// used as spawn points vary between rounds.
		for( int ii = 0 ; ii < listMarkers.Count ; ii++ )
		{
			int iCompare = UnityEngine.Random.Range( 0, listMarkers.Count );
			if( iCompare == ii ) continue;

			GameObject goTemp = listMarkers[ii];
			listMarkers[ii] = listMarkers[iCompare];
			listMarkers[iCompare] = goTemp;
		}

		// Every recognised type overwrites this default; an unrecognised type leaves listEnemies
		// empty, so iEnemiesToKill becomes 0.
		int iEnemiesToCreate = 1;
		ObjectiveInfo OI = tileMap.GetComponent<ObjectiveInfo>();
		if( OI.Type == "EnemySquad" )
		{
			bDestroyEnemiesOnExit = true;
			iEnemiesToCreate = squadTroopCount();

			// Each trooper needs its own marker, so the count cannot exceed the markers found.
			if( iEnemiesToCreate > listMarkers.Count )
				iEnemiesToCreate = listMarkers.Count;

			TargetOffsets = new Vector3[ iEnemiesToCreate ];

			for( int ii = 0 ; ii < iEnemiesToCreate ; ii++ )
			{
				TargetOffsets[ii] = toTrooper;

				//Make the new trooper
				GameObject goTrooper = Instantiate( EnemyTrooper );
				// Strips the clone suffix and appends the index, so the first trooper's name ends
				// in _0.
				goTrooper.name = goTrooper.name.Replace( "(Clone)", string.Empty );
				goTrooper.name = goTrooper.name + "_" + ii.ToString();
				// Sharing the marker's parent and layer keeps the trooper in the same hierarchy
				// and render layer as the tile.
				goTrooper.transform.SetParent( listMarkers[ii].transform.parent );
				SetLayer.SetLayerRecursively( goTrooper, listMarkers[ii].layer );

				Vector3 vPos = listMarkers[ii].transform.localPosition;
				// Keeps the marker's x and z but puts the trooper at local y 0, turned 180 degrees
				// about y and scaled like the marker.
				goTrooper.transform.localPosition = new Vector3( vPos.x, 0, vPos.z );
				goTrooper.transform.localEulerAngles = new Vector3( 0, 180, 0 );
				goTrooper.transform.localScale = listMarkers[ii].transform.localScale;

				//Save enemy
				listEnemies.Add( goTrooper );

				AttackTrooper AT = goTrooper.GetComponent<AttackTrooper>();
				AT.reset();
			}
		}
		else if( OI.Type == "Array" )
		{
			// Array tiles author their enemies under Objects; any child with an AttackEnemy
			// counts.
			for( int ii = 0 ; ii < tObjects.childCount ; ii++ )
			{
				Transform childOn = tObjects.GetChild( ii );

				AttackEnemy AE = childOn.gameObject.GetComponent<AttackEnemy>();
				if( AE == null ) continue;

				listEnemies.Add( childOn.gameObject );
			}

			//Set Target Offsets
			iEnemiesToCreate = listEnemies.Count;
			TargetOffsets = new Vector3[iEnemiesToCreate];
			for( int ii = 0 ; ii < iEnemiesToCreate ; ii++ )
			{
				AttackEnemy AE = listEnemies[ii].GetComponent<AttackEnemy>();
				// Offsets come from each enemy's own TargetOffset rather than toTrooper.
				TargetOffsets[ii] = AE.TargetOffset;
				AE.reset();
			}
		}
		else if( OI.Type == "Turret" )
		{
			// Turret tiles keep their enemies under Objectives instead.
			for( int ii = 0 ; ii < tObjectives.childCount ; ii++ )
			{
				Transform childOn = tObjectives.GetChild( ii );

				AttackEnemy AE = childOn.gameObject.GetComponent<AttackEnemy>();
				if( AE == null ) continue;

				listEnemies.Add( childOn.gameObject );
			}

			//Set Target Offsets
			iEnemiesToCreate = listEnemies.Count;
			TargetOffsets = new Vector3[iEnemiesToCreate];
			for( int ii = 0 ; ii < iEnemiesToCreate ; ii++ )
			{
				AttackEnemy AE = listEnemies[ii].GetComponent<AttackEnemy>();
				TargetOffsets[ii] = AE.TargetOffset;
				AE.reset();
			}
		}
		else
		{
			Debug.LogError( "Unrecognized attack tile in Attack.cs" );
		}

		// Markers are hidden for every tile type, even when they were not used as spawn points.
		for( int ii = 0 ; ii < listMarkers.Count ; ii++ )
		{
			listMarkers[ii].SetActive( false );
		}

		iEnemiesToKill = listEnemies.Count;
	}

	void addTargets()
	{
		Transform tTargetOrig = FindTransform.findChild( tAttackElements, "TargetQuad" );
		GameObject goTargetOrig = tTargetOrig.gameObject;

		for( int ii = 0 ; ii < listEnemies.Count ; ii++ )
		{
			// Enemies that already carry a Target_ child keep those targets and get no new pair.
			var 目標 = FindTransform.findChildContains( listEnemies[ii].transform, "Target_" );
			if( 目標 != null ) continue;

			//Replace a marker with an enemy
			addTargetToEnemy( goTargetOrig, listEnemies[ii], true, ii );
			addTargetToEnemy( goTargetOrig, listEnemies[ii], false, ii );
		}
	}

	void addTargetToEnemy( GameObject goTargetOrig, GameObject goEnemy, bool bMoveDirInit, int iEnemyIndex )
	{
		GameObject goTarget = GameObject.Instantiate( goTargetOrig );
		goTarget.SetActive( true );

		// Prefers a camera whose name contains Inset, falling back to the main camera.
		Camera camInset = FindTransform.findCameraContains( "Inset" );
		if( camInset == null )
		{
			camInset = Camera.main;
		}

		Transform tTarget = goTarget.transform;
		tTarget.parent = goEnemy.transform.parent;

		// Rotates the offset direction from camera space into world space while keeping its
		// length, so (0, 1, 0) becomes 1 unit along the camera's up axis.
		float fMag = TargetOffsets[iEnemyIndex].magnitude;
		Vector3 vNorm = TargetOffsets[iEnemyIndex].normalized;
		Vector3 vOffsetDir = camInset.transform.TransformDirection( vNorm );
		Vector3 vOffsetFinal = fMag * vOffsetDir;

		tTarget.position = vOffsetFinal + goEnemy.transform.position;

		tTarget.parent = goEnemy.transform;
		tTarget.rotation = camInset.transform.rotation;
		tTarget.localScale = Vector3.one;

		float defaultLocalScale = TargetScale;

		// With localScale reset to one, lossyScale reflects the parents' scale, so dividing gives
		// a world size of about TargetScale; under an enemy scaled 2, 0.75 becomes local 0.375.
		float ftargetScaleX = defaultLocalScale / tTarget.lossyScale.x;
		float ftargetScaleY = defaultLocalScale / tTarget.lossyScale.y;
		float ftargetScaleZ = defaultLocalScale / tTarget.lossyScale.z;

		tTarget.localScale = new Vector3( ftargetScaleX, ftargetScaleY, ftargetScaleZ );

		AttackTarget AT = goTarget.GetComponent<AttackTarget>();
		AT.targetOffset = TargetOffsets[iEnemyIndex];
		AT.bInitMoveDir = bMoveDirInit;

		// AttackEnemy.getTargets strips this _A or _B suffix at the last underscore to pair the
		// two targets.
		if( bMoveDirInit )
		{
			goTarget.name = "Target_" + iEnemyIndex.ToString() + "_A";
		}
		else
		{
			goTarget.name = "Target_" + iEnemyIndex.ToString() + "_B";
		}

		// Adds up to 0.2 s of jitter and subtracts 0.1 s per difficulty point; at difficulty 5 a
		// base of 2.5 gives 2.0 to 2.2.
		float fMoveTime = TargetBaseMoveTime + 0.2f * UnityEngine.Random.value;
		fMoveTime -= MAL.Difficulty * 0.1f;

		AT.initMotion( 1 / fMoveTime, 0.5f );
	}

	public static int Difficulty
	{
		get
		{
			return Instance.MAL.Difficulty;
		}
	}

	/// <summary>
	/// Lets callers without a reference, such as the Space key handler, fire the same shot as the
	/// input event.
	/// </summary>
	public static void Shoot()
	{
		Instance.shoot();
	}


	float timeLastShot = 0;

	/// <summary>
	/// Picks a random enemy on each shot, dead ones included; their tapped returns false, so the
	/// blast shows but nothing is scored.
	/// </summary>
	public void shoot()
	{
		if( listEnemies.Count <= 0 ) return;

		// Uses real time since startup, so the cooldown ignores time scale; with 1.0 s, a shot 0.6
		// s after the last is dropped without resetting the clock.
		float fTimeTemp = Time.realtimeSinceStartup - timeLastShot;
		if( fTimeTemp < TimeBetweenShots ) return;
		timeLastShot = Time.realtimeSinceStartup;

		int iEnemyToHit = UnityEngine.Random.Range( 0, listEnemies.Count );
		GameObject goEnemy = listEnemies[iEnemyToHit];
		if( goEnemy == null ) return;

		AttackEnemy AE = goEnemy.GetComponent<AttackEnemy>();
		if( AE == null )
		{
			// An enemy without an AttackEnemy still shows the blast but takes no damage.
			addBlasterQuad( goEnemy );
			Debug.Log( "No AttackEnemy component found!" );
			return;
		}

		addBlasterQuad( goEnemy );

		// tapped returns true only on the killing hit, so each enemy is counted once toward
		// iEnemiesDead.
		bool bEnemyDied = AE.tapped();
		if( bEnemyDied )
		{
			iEnemiesDead++;
			if( iEnemiesDead >= iEnemiesToKill )
			{
				// Setting Finished now means damage arriving during the 0.75 s before delayedWin
				// cannot turn the win into a loss.
				Finished = true;
				Invoke( "delayedWin", 0.75f );
			}
		}
	}

	//TROOPER RAYCAST
	public void HitTrooperWorld( RaycastHit rch )
	{
	}

	/// <summary>
	/// Reports an on-time success, freezes the timer, then hands control back through CleanUp.
	/// </summary>
	void delayedWin()
	{
		//Win!
		MAL.ActionOnTime = true;
		MAL.ActionSuccess = true;
		MicroActionTimer.Pause( true );
		MAL.CleanUp();
	}

	void addBlasterQuad( GameObject goEnemy )
	{
		Camera camInset = FindTransform.findCameraContains( "Inset" );
		if( camInset == null )
		{
			camInset = Camera.main;
		}

		// Without a blast prefab no visual or sound is produced.
		if( BlasterQuadHolder == null ) return;

		//Create blaster quad holder
		GameObject goBlast = GameObject.Instantiate( BlasterQuadHolder );
		goBlast.transform.SetParent( goEnemy.transform.parent );
		AttackBlast AB = goBlast.GetComponent<AttackBlast>();

		//Calc values
		Vector3 vCameraPos = camInset.transform.position;
		Vector3 v3Start = new Vector3( vCameraPos.x + 0.5f, vCameraPos.y - 0.2f, vCameraPos.z ); //Shot comes from the right of center, and a bit lower.
		Vector3 v3End = goEnemy.transform.position;

		float direction_x = v3End.x - v3Start.x;
		float direction_y = v3End.y + 0.7f - v3Start.y; //Aim a bit higher.
		float direction_z = v3End.z - v3Start.z;
		Vector3 vDirection = new Vector3( direction_x, direction_y, direction_z );

		// The blast covers its path in about 0.2 s: velocity is the full length over 0.2 and it
		// stops at 90 percent, so a 10 unit shot moves at 50 units/s for 9 units.
		float fMicroTime = 0.20f;

		AB.distToMove = 0.9f * vDirection.magnitude;
		AB.velocity = vDirection.magnitude / fMicroTime;

		vDirection.Normalize();
		AB.direction = vDirection;
		// vDirection is unit length here, so the blast starts 0.1 units along its path.
		goBlast.transform.position = v3Start + 0.1f * vDirection.magnitude * vDirection;
		goBlast.transform.LookAt( v3End );
		goBlast.transform.localScale = 0.1f * Vector3.one; //Make it appear quick

		//Send it off!
		goBlast.SetActive( true );

		SoundService.Play( "Robot_fire" );
		// The recharge sound follows the fire sound by a quarter second.
		Invoke( "playRechargeSound", 0.25f );
	}

	void playRechargeSound()
	{
		SoundService.Play( "Robot_recharge" );
	}

	/// <summary>
	/// Each alert level shortens the round by 2 s, capped at 8 s: level 2 gives 16 s, and level 4
	/// or higher gives 12 s.
	/// </summary>
	void beginTimerCountdown()
	{
		int iTimerInc = 2 * MicroActionController.GetAlertLevel();
		if( iTimerInc > 8 )
			iTimerInc = 8;

		MicroActionTimer.TimeRemaining = 20 - iTimerInc;
		MicroActionTimer.BeginCountdown();
	}

	public void TimeRanOut()
	{
		// With god mode on the round never times out and the player takes no damage; a round that
		// already ended is not failed again.
		if( bGodMode || Finished ) return;

		Debug.Log( "Time ran out!" );
		Finished = true;

		killTargets();

		MAL.ActionOnTime = false;
		MAL.ActionSuccess = false;
		MAL.CleanUp();
	}

	/// <summary>
	/// Static entry point for other objects; it needs the singleton to exist.
	/// </summary>
	public static void DamagePlayer( int iDamage )
	{
		instance.damagePlayer( iDamage );
	}
	void damagePlayer( int iDamage )
	{
		if( Finished ) return;
		if( bGodMode ) return;

		// Hit points clamp at zero so at most ten pips show; 3 damage at 2 hit points leaves 0.
		playerHitPoints -= iDamage;
		if( playerHitPoints < 0 )
			playerHitPoints = 0;

		refreshHealthPips();

		//Lose!
		if( playerHitPoints <= 0 )
		{
			// Loss sequence: the timer pauses at once, showDead plays the red flash after 1 s, and
			// CleanUp follows 2 s later, so control returns 3 s after death.
			Finished = true;
			MAL.ActionOnTime = true;
			MAL.ActionSuccess = false;
			killTargets();
			MicroActionTimer.Pause( true );

			Invoke( "showDead", 1.0f );
		}
	}

	/// <summary>
	/// Pips mark lost health: at 7 hit points pip01 to pip03 are shown and pip04 to pip10 are
	/// hidden.
	/// </summary>
	void refreshHealthPips()
	{
		//Defaults
		int iHealthLost = 10 - playerHitPoints;

		for( int ii = 0 ; ii < iHealthLost ; ii++ )
		{
			GameObject goPip = getPip( ii );
			goPip.SetActive( true );
		}

		for( int ii = iHealthLost ; ii < 10 ; ii++ )
		{
			GameObject goPip = getPip( ii );
			goPip.SetActive( false );
		}
	}

	/// <summary>
	/// Builds two-digit names: index 0 gives pip01, and index 9 gives pip10, which needs no
	/// padding.
	/// </summary>
	GameObject getPip( int iPip )
	{
		int iIndex = iPip + 1;

		string strPipName = "pip";
		if( iIndex <= 9 )
			strPipName += "0";
		strPipName += iIndex.ToString();

		Transform tPip = FindTransform.findChild( HealthPips.transform, strPipName );

		return tPip.gameObject;
	}

	void showDead()
	{
		BlingMaster.PlayBling( "ShowDead", Instance.RedFlash );

		Invoke( "MALCleanUp", 2.0f );
	}

	void MALCleanUp()
	{
		MAL.CleanUp();
	}

	/// <summary>
	/// Hides the target pairs of every enemy in listEnemies when the round ends by loss, timeout or
	/// fall back.
	/// </summary>
	void killTargets()
	{
		for( int ii = 0 ; ii < listEnemies.Count ; ii++ )
		{
			AttackEnemy AE = listEnemies[ii].GetComponent<AttackEnemy>();
			AE.killTargets();
		}
	}

	/// <summary>
	/// Falling back counts as an on-time failure and cleans up immediately, with no delay.
	/// </summary>
	public void tappedFallBack()
	{
		Debug.Log( "Fall Back!" );
		Finished = true;
		killTargets();
		MAL.ActionOnTime = true;
		MAL.ActionSuccess = false;
		MAL.CleanUp();
	}
}
