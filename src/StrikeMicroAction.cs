/*
 * Runs an orbital-strike aiming mini-game on the inset camera. Two segments slide from the top
 * corners toward a centre goal and back, and the player must press while each one is near its
 * goal. Start gathers scene objects and MicroActionLogic, then StrikeSetUp moves the camera onto
 * the strike target; after a 0.25 second coroutine wait, IDSetUp loads timings for the current
 * difficulty and switches to Firing. Update drives each segment through MoveSegment's cycle, and
 * Pressed scores and locks segments. When both are locked, a passing total fires the strike,
 * restores the camera and ends with MAL.CleanUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StrikeMicroAction : MonoBehaviour {

	public StrikeState MyStrikeState;

	/// <summary>
	/// Start fills this from the StrikeTarget-tagged object named "OrderObject- Strike".
	/// StrikeTargetTwo gets any other tagged object, or the last one found if there are several.
	/// </summary>
	public GazeMicroActionTarget StrikeTargetOne;
	public Transform StrikeTargetTwo;
	OrbitalStrikeManagerLocal MyOrbitalStrike;
	TrooperLook MyTrooperLook;
	/// <summary>
	/// Inset camera's local rotation before it is reparented. ResetCamOnQuit and ResetInsetCam both
	/// restore it.
	/// </summary>
	Quaternion camStartRot = Quaternion.identity;
	public bool IsFading;

	public GameObject BlingHolder;
	public Transform CamStartParent;
	public Transform CamActionParent;
	Transform InsetCam;

	public float XLock = 20;
	public float YLock = 20;

	/// <summary>
	/// Lock flags per segment: index 0 is top-left and index 1 is top-right. A press that scores
	/// enough clears the flag, and that segment then stops moving and scoring.
	/// </summary>
	bool[] SegmentsUnlocked = { true, true, true, true };
	public SegmentBaseline MicroGameSettings;
	ContextualMenuBilngcontroller MyContexualBlingControler;
	/// <summary>
	/// SegmentInfo is a struct, so these fields hold the live timer and phase state. MoveSegment
	/// changes them through ref.
	/// </summary>
	SegmentInfo TLSegInfo;
	SegmentInfo TRSegInfo;

	int difficulty;

	/// <summary>
	/// Sum of the scores of locked segments. It is compared with WinPercent once both segments are
	/// locked.
	/// </summary>
	public int FinalPercent = 0;

	public int WinPercent = 50;
	public int GoodIDPercent = 75;
	public int OkayIDPercent = 60;

	MicroActionLogic MAL;
	public GameObject Root;

	public Transform segTL;
	public Transform segTR;
	public Transform segTLcopy;
	public Transform segTRcopy;

	/// <summary>
	/// Local start and goal positions for each segment. Scoring measures the distance from the Goal
	/// value.
	/// </summary>
	public Vector2 TLStart = new Vector2(-825, 374);
	public Vector2 TLGoal = new Vector2(-50, 50);

	public Vector2 TRStart = new Vector2(794, 374);
	public Vector2 TRGoal = new Vector2(50, 50);


	/// <summary>
	/// Carry a locked segment's local pose onto its static copy.
	/// </summary>
	TransCopy tl = new TransCopy();
	TransCopy tr = new TransCopy();

	[Header("MISC")]
	public bool Finished;
	public bool Started;

	public bool DebugStart;
	public bool DebugPress;

	// Use this for initialization
	void Start () {
		GameObject[] targets = GameObject.FindGameObjectsWithTag ("StrikeTarget");
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i].name == "OrderObject- Strike")
			{
				StrikeTargetOne = targets[i].GetComponent<GazeMicroActionTarget>();
			}
			else
			{
				StrikeTargetTwo = targets[i].transform;
			}
		}
		InsetCam = GameObject.FindGameObjectWithTag ("InsetCamera").transform;
		CamStartParent = InsetCam.parent;
		if (MAL == null)
		{
			MAL = GetComponent<MicroActionLogic> ();
		}
		MyContexualBlingControler = FindObjectOfType<ContextualMenuBilngcontroller> ();
		// MAL.SetUp runs before Difficulty is read. The input events are hooked here so that
		// presses reach Pressed and quits reach Quit.
		MAL.SetUp();
		difficulty = MAL.Difficulty;
		MAL.RightInputButton += Pressed;
		MAL.QuitInputButton += Quit;
		MyTrooperLook = FindObjectOfType<TrooperLook> ();
		MyOrbitalStrike = FindObjectOfType<OrbitalStrikeManagerLocal> ();
		// StrikeSetUp uses StrikeTargetTwo, InsetCam, MyTrooperLook and MyOrbitalStrike, which are
		// found above, so it must come last.
		StrikeSetUp();
	}

	void StrikeSetUp()
	{
		//Fade
		MyStrikeState = StrikeState.Fade;
		Debug.Log ("Strike In Fade");
		// Parents the camera to the strike target's first child with zero local offset and
		// identity local rotation, so the camera takes that child's pose.
		CamActionParent = StrikeTargetTwo.GetChild (0);
		camStartRot = InsetCam.localRotation;
		InsetCam.parent = CamActionParent;
		InsetCam.localPosition = Vector3.zero;
		InsetCam.localRotation = Quaternion.identity;


		// Aims the parent at the strike target, then multiplies in the inverse of the saved start
		// rotation. Because the camera's local rotation is identity, its world rotation equals the
		// result.
		CamActionParent.LookAt (MyOrbitalStrike.Target);
		CamActionParent.rotation = CamActionParent.rotation * Quaternion.Inverse (camStartRot);
		MyTrooperLook.SetOverRideLook (false,XLock, YLock);

		StrikeTargetLocked ();

	}

	void Update(){
		
		// Inspector toggles. DebugStart reruns the lead-in and DebugPress acts as a button press;
		// each one clears itself when handled.
		if (DebugStart)
		{
			DebugStart = false;
			StrikeTargetLocked ();
		}
		if (MyStrikeState == StrikeState.Firing) {
			if (Started && !Finished) 
			{
				// Both timers run every frame while firing, including for a locked segment, which
				// MoveSegment then skips.
				TLSegInfo.Timer += Time.deltaTime;
				TRSegInfo.Timer += Time.deltaTime;
				//begin segment timers
				if (TLSegInfo.Timer >= TLSegInfo.StartDelay && !TLSegInfo.Started) 
				{
					// Once the start delay has passed, the segment begins its first outward move
					// with the timer reset to 0, so GoingTime is measured from this point.
					TLSegInfo.Started = true;
					TLSegInfo.Going = true;
					TLSegInfo.Coming = false;
					TLSegInfo.Breathing = false;
					TLSegInfo.Timer = 0;
				}
				if (TRSegInfo.Timer >= TRSegInfo.StartDelay && !TRSegInfo.Started) 
				{
					TRSegInfo.Started = true;
					TRSegInfo.Going = true;
					TRSegInfo.Coming = false;
					TRSegInfo.Breathing = false;
					TRSegInfo.Timer = 0;
				}

				//move segments
				if (SegmentsUnlocked [0])
					MoveSegment (ref TLSegInfo, ref segTL, TLStart, TLGoal);
				if (SegmentsUnlocked [1])
					MoveSegment (ref TRSegInfo, ref segTR, TRStart, TRGoal);
			}
		}

		if (DebugPress) {
			DebugPress = false;

			if (MyStrikeState == StrikeState.Fade) {
				IsFading = false;
			}

			if (MyStrikeState == StrikeState.Firing) {
				if (!Finished) {
					Pressed ();
				
				} else {
					IDCleanUp ();
				}
			}
		}

	}



	/// <summary>
	/// Advances one segment through a four-phase cycle keyed by its flags. In Going, it lerps from
	/// Start to Goal and scales from 1 to MaxScale over GoingTime. It then breathes with Going
	/// still true, waiting BreathDelayGoal at the goal. In Coming, it lerps back and shrinks over
	/// ComingTime. It then breathes with Going false, waiting BreathDelay at the start, before
	/// going out again. The timer resets to 0 at every switch, and Lerp clamps the fraction at 1.
	/// </summary>
	void MoveSegment(ref SegmentInfo SegInfo, ref Transform Seg, Vector2 Start, Vector3 Goal)
	{
		if (SegInfo.Going && !SegInfo.Breathing) 
		{
			// Until the start delay ends, Started is false and the segment stays where it is.
			if (SegInfo.Started)
			{
				Seg.localPosition = Vector2.Lerp (Start, Goal, SegInfo.Timer / SegInfo.GoingTime);
				Seg.localScale = Vector2.Lerp (Vector3.one, Vector3.one * SegInfo.MaxScale, SegInfo.Timer / SegInfo.GoingTime);
				if (SegInfo.Timer >= SegInfo.GoingTime)
				{
					SegInfo.Timer = 0;
					SegInfo.Going = true;
					SegInfo.Coming = false;
					SegInfo.Breathing = true;
				}
			}
		
		} else if (SegInfo.Coming && !SegInfo.Breathing) 
		{
			Seg.localPosition = Vector2.Lerp (Goal, Start, SegInfo.Timer / SegInfo.ComingTime);
			Seg.localScale = Vector2.Lerp (Vector3.one * SegInfo.MaxScale, Vector3.one, SegInfo.Timer / SegInfo.ComingTime);
			if (SegInfo.Timer >= SegInfo.ComingTime)
			{
				SegInfo.Timer = 0;
				SegInfo.Going = false;
				SegInfo.Coming = true;
				SegInfo.Breathing = true;
			}
		}
		else if (SegInfo.Breathing)
		{
			if (SegInfo.Going)
			{
				if (SegInfo.Timer >= SegInfo.BreathDelayGoal)
				{
					SegInfo.Timer = 0;
					SegInfo.Going = false;
					SegInfo.Coming = true;
					SegInfo.Breathing = false;
				}
			}
			else
			{
				if (SegInfo.Timer >= SegInfo.BreathDelay)
				{
					SegInfo.Timer = 0;
					SegInfo.Going = true;
					SegInfo.Coming = false;
					SegInfo.Breathing = false;
				}
			}
		}
	}

	/// <summary>
	/// A press counts only while the round has started and is not finished. Each still-unlocked
	/// segment is scored by its distance from its goal.
	/// </summary>
	void Pressed()
	{
		
		if (Started && !Finished) {

			float Dis = 0;

            if (SegmentsUnlocked[0]) 
			{
				Dis = Vector2.Distance ((Vector2)segTL.localPosition, TLGoal);
				// The score falls linearly from 25 at the goal to 0 at FallOffDistance. With
				// FallOffDistance 100, a distance of 0 gives 25, and a distance of 40 gives
				// round(-60/100 * -25) = 15.
				if (Dis < TLSegInfo.FallOffDistance) 
				{
					//convert from dist to % 
					//-25/2 is segmants worth
					int percent =Mathf.RoundToInt(((Dis - TLSegInfo.FallOffDistance) / TLSegInfo.FallOffDistance) * -25f);
                    Debug.Log("percent = " + percent + " Win/2 = " + (WinPercent / 2));
                    // A segment locks once it scores its half of WinPercent (integer division):
                    // with WinPercent 50, the full 25 that a press on the goal gives.
                    if (percent >= (WinPercent / 2))
					{
						// Freezes the segment where it was pressed by copying its pose onto
						// segTLcopy, which replaces the hidden moving segment.
						SegmentsUnlocked [0] = false;
					
						tl.copy (segTL);
						FinalPercent += percent;
						Debug.Log ("segTL Percentage is " + percent);
						segTL.gameObject.SetActive (false);
						segTLcopy.gameObject.SetActive (true);
						tl.set (segTLcopy);
					}
				}

			}
			if (SegmentsUnlocked [1]) 
			{
				
				Dis = Vector2.Distance ((Vector2)segTR.localPosition, TRGoal);
				Debug.Log ("TR Distance = " + Dis.ToString ());
				if (Dis < TRSegInfo.FallOffDistance) 
				{
					
					// Uses the same scoring as the top-left segment. For example, a distance of 20
					// with FallOffDistance 100 gives 20.
					int percent = Mathf.RoundToInt(((Dis - TRSegInfo.FallOffDistance) / TRSegInfo.FallOffDistance) * -25f);
					if (percent >= (WinPercent / 2))
					{
						SegmentsUnlocked [1] = false;
					
						tr.copy (segTR);
						FinalPercent += percent;
						Debug.Log ("segTR Percentage is " + percent);
						segTR.gameObject.SetActive (false);
						segTRcopy.gameObject.SetActive (true);
						tr.set (segTRcopy);
				
					}
				}
			}

			// When both segments are locked, the round ends. The right button is rebound from
			// Pressed to IDCleanUp, so the next press ends the action instead of scoring.
			if (!SegmentsUnlocked [0] && !SegmentsUnlocked [1]) 
			{
				//CONTEXT MENU BLING LOGIC
				BlingMaster.StopBling ("target_rotation");
				BlingMaster.PlayBling ("identify_tapped");
				Finished = true;//prevents extra shots from counting
				MAL.RightInputButton = null;
				MAL.RightInputButton += IDCleanUp;
				Debug.Log("ID Calling ToggelGaze (1)");
				MAL.ToggleGazeButtonState (1);
				// Each locked segment scored at least WinPercent/2. With WinPercent 50, two locked
				// segments give at least 50.
				if (FinalPercent >= WinPercent)
				{
					
                    //Play "success" VO
                    string[] OStrikeWins = new string[]
                    {
                        "SWS_MM_order_orbit_success_01",
                        "SWS_MM_order_orbit_success_02"
                    };

                    RobotDeviceCommand.SpeakRandom(OStrikeWins, false);
                    MAL.ActionSuccess = true;
					// The strike is fired from a coroutine so that cleanup can wait until the
					// orbital strike reports IsDone.
					StartCoroutine (ResetInsetCam (true));
				}
				else 
				{
					Debug.Log ("FAIL CALL");
					IDSetUp();
				}

			}
		}
	}

	/// <summary>
	/// Puts the inset camera back under its saved parent with its saved rotation and zero position,
	/// and releases the look override, without firing.
	/// </summary>
	void ResetCamOnQuit()
	{
		Debug.Log ("ResetCamQuit");
		BlingMaster.PlayBling ("ID_OFF");
		InsetCam.parent = CamStartParent;
		InsetCam.localRotation = camStartRot;
		InsetCam.localPosition = Vector3.zero;
		MyTrooperLook.SetOverRideLook (false,XLock, YLock);
		MAL.CleanUp ();
	}

	/// <summary>
	/// Restores the camera like ResetCamOnQuit and also turns the visor back on. With Fire true, it
	/// calls Strike, waits one frame at a time until IsDone, then waits one more second before
	/// MAL.CleanUp.
	/// </summary>
	IEnumerator ResetInsetCam(bool Fire){
		BlingMaster.PlayBling ("ID_OFF");
		InsetCam.parent = CamStartParent;
		InsetCam.localRotation = camStartRot;
		InsetCam.localPosition = Vector3.zero;
		MyTrooperLook.SetOverRideLook (false,XLock, YLock);
		MAL.VisorON ();

		if (Fire)
		{
			MyOrbitalStrike.Strike();
			while (!MyOrbitalStrike.IsDone) {
				yield return null;
			}
			yield return new WaitForSeconds (1f);
		}
		MAL.CleanUp ();
	}

	/// <summary>
	/// Starts a round: plays the ID effects, hides the locked copies and takes the first two
	/// SegmentInfo entries for the current difficulty. Their Started flags are cleared so each
	/// segment waits out its own StartDelay before moving.
	/// </summary>
	public void IDSetUp()
	{
		Started = true;

		BlingMaster.PlayBling ("ID_ON");
		BlingMaster.PlayBling ("alpha_interlace");
		BlingMaster.PlayBling ("target_rotation");
		segTLcopy.gameObject.SetActive (false);
		segTRcopy.gameObject.SetActive (false);
		SegmentInfo[] SubGameInfos = MicroGameSettings.ReturnSegmentInfos (difficulty);
		TLSegInfo = SubGameInfos [0];
		TRSegInfo = SubGameInfos [1];
		//Start Delay
		TLSegInfo.Started = false;
		//Start Delay
		TRSegInfo.Started = false;

		if (StrikeTargetTwo != null && !StrikeTargetTwo.gameObject.activeSelf) {
			StrikeTargetTwo.gameObject.SetActive (true);
		}
		MyStrikeState = StrikeState.Firing;
	}

	public void StrikeTargetLocked()
	{
		StartCoroutine (TransToFiring());
	}

	/// <summary>
	/// Waits 0.25 seconds before enabling the effect emitters and starting the round.
	/// </summary>
	IEnumerator TransToFiring()
	{
		yield return new WaitForSeconds (0.25f);
		//activate blinging emitters
		BlingHolder.SetActive (true);
		IDSetUp ();
	}

	/// <summary>
	/// Marks the action failed and restores the camera. MAL.CleanUp is reached through
	/// ResetCamOnQuit.
	/// </summary>
	public void Quit()
	{
		#region

		Debug.Log ("Strike Quit");
		MAL.ActionSuccess = false;
		ResetCamOnQuit();

		#endregion
	}

	/// <summary>
	/// Ends the action through MAL.CleanUp without touching the camera. DebugPress also calls it
	/// once the round is finished.
	/// </summary>
	public void IDCleanUp()
	{
		Debug.Log("ID CLEAN UP");
		MAL.CleanUp();
	}





	/// <summary>
	/// Inspector ranges for segment timings. Each value is drawn between its Min and Max, and both
	/// bounds are shifted by the level value times that setting's LevelAdjustment.
	/// </summary>
	[System.Serializable]
	public class SegmentBaseline
	{
		//Start Delay
		[Header("Start Delay Settings")]
		public float StartDelayMin;
		public float StartDelayMax;
		public float StartDelayLevelAdjustment;
		//Breath Delay
		[Header("Breath Delay Settings")]
		public float BreathDelayMin;
		public float BreathDelayMax;
		public float BreathDelayLevelAdjustment;
		//Goal Breath Delay
		[Header("Goal Breath Delay Settings")]
		public float GoalBreathDelayMin;
		public float GoalBreathDelayMax;
		public float GoalBreathDelayLevelAdjustment;
		//Going movement time
		[Header("Going Movement Time Settings")]
		public float GoingTimeMin;
		public float GoingTimeMax;
		public float GoingTimeLevelAdjustment;
		//Coming movement Time
		[Header("Coming Movement Time Settings")]
		public float ComingTimeMin;
		public float ComingTimeMax;
		public float ComingTimeLevelAdjustment;

		[Header("SET ALL SEGMENTs the same at or beneath Level")]
		[Range(0,9)]public int setAllLevelCap = 3;
		//Scale Amount
		[Header("Universal Stats - Dont touch")]
		public float MaxScale = 2;
		public float FallOffDistance = 100;

		/// <summary>
		/// For example, StartDelayMin 1, StartDelayMax 2, an adjustment of 0.5 and a level value of
		/// 3 give a random delay between 2.5 and 3.5. The other Return methods work the same way.
		/// </summary>
		float ReturnStartDelay(float DiffacultyLevel)
		{
			float Max = StartDelayMax + DiffacultyLevel * StartDelayLevelAdjustment;
			float Min = StartDelayMin + DiffacultyLevel * StartDelayLevelAdjustment;
			return Random.Range (Min, Max);
		}
		float ReturnBreathDelay(float DiffacultyLevel)
		{
			float Max = BreathDelayMax + DiffacultyLevel * BreathDelayLevelAdjustment;
			float Min = BreathDelayMin + DiffacultyLevel * BreathDelayLevelAdjustment;
			return Random.Range (Min, Max);
		}
		float ReturnComingTime(float DiffacultyLevel)
		{
			float Max = ComingTimeMax + DiffacultyLevel * ComingTimeLevelAdjustment;
			float Min = ComingTimeMin + DiffacultyLevel * ComingTimeLevelAdjustment;
			return Random.Range (Min, Max);
		}
		float ReturnGoalBreathDelay(float DiffacultyLevel)
		{
			float Max = GoalBreathDelayMax + DiffacultyLevel * GoalBreathDelayLevelAdjustment;
			float Min = GoalBreathDelayMin + DiffacultyLevel * GoalBreathDelayLevelAdjustment;
			return Random.Range (Min, Max);
		}
		float ReturnGoingTime(float DiffacultyLevel)
		{
			float Max = GoingTimeMax + DiffacultyLevel * GoingTimeLevelAdjustment;
			float Min = GoingTimeMin + DiffacultyLevel * GoingTimeLevelAdjustment;
			return Random.Range (Min, Max);
		}
		 
		/// <summary>
		/// Turns a difficulty into four SegmentInfo entries. The value passed to the Return methods
		/// is 5 - level, so level 5 uses the bare Min and Max and lower levels add more adjustment.
		/// At or below setAllLevelCap, all four entries share one set of draws; above it, each
		/// entry gets its own. T is a struct, so each array slot keeps its own copy.
		/// </summary>
		public SegmentInfo[] ReturnSegmentInfos(int level)
		{
			int CV = 5 - level;//max is 5
			SegmentInfo[] ReturnInfos = new SegmentInfo[4];
			SegmentInfo T;
			T = new SegmentInfo ();
			T.MaxScale = MaxScale;
			T.FallOffDistance = FallOffDistance;
			//using all same
			if (level <= setAllLevelCap)
			{
				T.StartDelay = ReturnStartDelay (CV);
				T.BreathDelay = ReturnBreathDelay (CV);
				T.BreathDelayGoal = ReturnGoalBreathDelay (CV);
				T.GoingTime = ReturnGoingTime (CV);
				T.ComingTime = ReturnComingTime (CV);
				ReturnInfos [0] = T;
				ReturnInfos [1] = T;
				ReturnInfos [2] = T;
				ReturnInfos [3] = T;
			}
			else //unique settings per section
			{
				for (int i = 0; i < ReturnInfos.Length; i++)
				{
					T.StartDelay = ReturnStartDelay (CV);
					T.BreathDelay = ReturnBreathDelay (CV);
					T.BreathDelayGoal = ReturnGoalBreathDelay (CV);
					T.GoingTime = ReturnGoingTime (CV);
					T.ComingTime = ReturnComingTime (CV);
					ReturnInfos [i] = T;
				}
			}
			return ReturnInfos;
		}
	}

	/// <summary>
	/// Holds a local position, rotation and scale: copy reads them from one transform and set
	/// writes them to another.
	/// </summary>
	public class TransCopy
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale;
		public void copy(Transform t)
		{
			position = t.localPosition;
			rotation = t.localRotation;
			localScale = t.localScale;

		}
		public void set(Transform t)
		{
			t.localPosition = position;
			t.localRotation = rotation;
			t.localScale = localScale;
		}
	}
	/// <summary>
	/// Settings plus live phase state for one segment. The hidden flags are driven by Update and
	/// MoveSegment.
	/// </summary>
	[System.Serializable]
	public struct SegmentInfo{
		[HideInInspector]public float Timer;
		[HideInInspector]public bool Started;
		[HideInInspector]public bool Going;
		[HideInInspector]public bool Coming;
		[HideInInspector]public bool Breathing;

		[Header("Delay Timers")]
		public float StartDelay;//time at start of game that it delayed
		/// <summary>
		/// MoveSegment waits BreathDelay after returning to Start and BreathDelayGoal after
		/// reaching Goal.
		/// </summary>
		public float BreathDelay;//time per breath at goal
		public float BreathDelayGoal;//time per breath at end
		[Header("Movement Times")]
		public float GoingTime;
		public float ComingTime;
		[Header("Max Scale > 1")]
		public float MaxScale;
		[Header("Max distance From Center Point")]
		public float FallOffDistance;
	}
	public enum StrikeState
	{
		Targeting,
		Firing,
		Fade
	}
}
