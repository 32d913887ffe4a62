/*
 * Turns grid taps or single move buttons into a list of robot actions, draws that route on the
 * tile grid, and then plays it out on the robot while animating a commander marker and a trooper
 * marker. SetUp must run first, because until then Update ignores input. A tap goes through Update
 * to BuildPath, button presses go to AddMove and RemoveMove, and each edit redraws through
 * DisplayPath. StartWalkPath launches the Walkpath coroutine, which sends one action at a time,
 * waits on the sensor snapshot in ss and turns sensor readings into 0-to-1 progress through the
 * step-amount methods. When it finishes, it writes the new cell and heading back into
 * ivRobotGridPos and the static curentFacing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TileGridInputHandler : MonoBehaviour {
	/// <summary>
	/// Actions queued in MoveList. Headings use 0 = +Y, 1 = +X, 2 = -Y and 3 = -X, and a marker's
	/// yaw is the heading times 90 degrees. TurnRight raises the heading by one and TurnLeft lowers
	/// it, wrapping within 0..3.
	/// </summary>
	public enum TrooperAction {
		TurnLeft = -90,
		TurnRight = 90,
		MoveForward = -1,
		Speak = -2,
	}
	/// <summary>
	/// When set, turns are driven by a fixed step count and timing instead of gyro feedback.
	/// </summary>
	public bool NoGyro;
	public List<TrooperAction> FinalList;
	public Animator CommanderTrooperANI;
	public GameObject commandRobotMarker;
	public GameObject trooperRobotMarker;
	public TrooperLook MyTrooperlook;
	/// <summary>
	/// Robot steps sent to advance one grid cell; WalkFWDStepAmount progress is divided by this
	/// count.
	/// </summary>
	public byte walkFwdStepCount = 2;
	/// <summary>
	/// Steps sent for a gyro-guided quarter turn, and sent again as a retry when the turn stopped
	/// at or below 0.7 of the way.
	/// </summary>
	public byte turningStepCount = 1;
	/// <summary>
	/// Steps sent as a correction when a gyro turn stopped above 0.7 but short of 0.95 of a quarter
	/// turn.
	/// </summary>
	public byte smallturnStepCount = 3;
	/// <summary>
	/// Steps sent for a quarter turn without gyro; progress is the completed share of this count.
	/// </summary>
	public byte turningStepCountNoGyro = 10;
	int lastMoveDir = -1;
	[Header(" On the move soundfile names")]
	public string[] OnTheMoveSounds = {"SWS_MM_order_move_01", "SWS_MM_order_move_02", "SWS_MM_order_move_03","SWS_MM_order_move_04","SWS_MM_order_move_05","SWS_MM_order_move_06","SWS_MM_order_move_07","SWS_MM_order_move_08","SWS_MM_order_move_09","SWS_MM_order_move_10"};
	int iIsTurning = -1;
	/// <summary>
	/// Step count last reported by the sensors for the current action. It is seeded with the full
	/// count when an action is sent, so progress starts at zero.
	/// </summary>
	public int LastStep;
	/// <summary>
	/// Sensor snapshot refreshed at the start of every Update; Walkpath resumes after Update each
	/// frame, so it reads that frame's snapshot.
	/// </summary>
	private VideoService.SensorData ss;

	/// <summary>
	/// acceptInput gates tap input, isDone is false while Walkpath runs, walkPath is both the
	/// running flag and the stop request, and GoToNextState mirrors whether the coroutine is ready
	/// to send its next action.
	/// </summary>
	public bool acceptInput = true, isDone = true, NoRobot, walkPath, GoToNextState;
	public float voiceTimer = 3.5f;
	float vTimer = 0;
	private int facing, moveDir;
	private ContextualMenuBilngcontroller ContextMenuControler;
	private TileGridManager myTileGridManager;
	public LayerMask MyTouchMask;
	/// <summary>
	/// Cell the robot stands on. It changes only when a walk finishes, and planning and path
	/// drawing start from it.
	/// </summary>
	private IntVector2 ivRobotGridPos;
	public TileInfo endTileInfo;
	private IntVector2 ivRobotGridDest;
	int GridSquaresX, GridSquaresY, GridOffsetX, GridOffsetY;
	float gridWidth, gridHeight, gridSquareWidth, gridSquareHeight,HalfCellSize;
	public List<TrooperAction> MoveList;
	private bool beenSetUp;
	/// <summary>
	/// StepTimer counts seconds since the sensor step count last changed; StepTime keeps the length
	/// of the last completed step.
	/// </summary>
	public float StepTime, StepTimer;
	float robotDistanceMovedDelta;
	float robotDistanceMovedFrac;
	float walkTimer;
	float turnTimer;
	float turnFractionDone;
	int StepCount;
	bool LLegHunderd, RLegHunderd;
	float StepTotal;
	float StepDist;
	/// <summary>
	/// Heading (0..3) shared by all instances and used as the starting heading for planning,
	/// drawing and walking. Only SetUp and the end of Walkpath rewrite it.
	/// </summary>
	public static int curentFacing = 0;

	/// <summary>
	/// Returns the working heading, which after BuildPath is the planned final heading and during a
	/// walk is the heading of the current action.
	/// </summary>
	public int GetFacing() { return facing; }

	/// <summary>
	/// Must run before input is accepted. It finds the scene objects this class talks to, caches
	/// the grid size and cell size, and places both markers and the lit trooper tile on the
	/// manager's start cell with heading PassedFacing. Each call also replaces MoveList with an
	/// empty list.
	/// </summary>
	public void SetUp(int PassedFacing = 0){
		beenSetUp = true;
		MyTrooperlook = FindObjectOfType<TrooperLook> ();
		curentFacing = PassedFacing;
		ContextMenuControler = FindObjectOfType<ContextualMenuBilngcontroller> ();
		MoveList = new List<TrooperAction> ();
		myTileGridManager = FindObjectOfType<TileGridManager> ();
		GridSquaresX = myTileGridManager.gridSizeX;
		GridSquaresY = myTileGridManager.gridSizeY;
		GridOffsetX = -GridSquaresX / 2;
		GridOffsetY = -GridSquaresY / 2;
		gridSquareHeight = gridSquareWidth = myTileGridManager.CellSize;
		HalfCellSize = myTileGridManager.CellSize / 2f;
		int iX = myTileGridManager.StartPOS.x;
		int iY = myTileGridManager.StartPOS.y;
		ivRobotGridPos = new IntVector2 (iX, iY);
		ivRobotGridDest = new IntVector2 (iX, iY);
		commandRobotMarker.transform.position = CommandGridSquarePos (ivRobotGridPos);
		commandRobotMarker.transform.rotation = Quaternion.Euler (0, curentFacing * 90, 0);
		trooperRobotMarker.transform.position = TrooperGridSquarePos (ivRobotGridPos);
		trooperRobotMarker.transform.rotation = Quaternion.Euler (0, curentFacing * 90, 0);
		myTileGridManager.TurnOnTrooperTile (ivRobotGridPos.x, ivRobotGridPos.y,PassedFacing);
	}

	/// <summary>
	/// Snapshots the sensors every frame. Once set up, and only while idle and the context menu is
	/// not fully open, a released mouse or touch over a tile becomes a fresh planned path.
	/// </summary>
	void Update () {
		ss = VideoService.Sensors ();
		if (beenSetUp){
			if (acceptInput && !walkPath && !ContextMenuControler.isDisplayedFull) {
				if (Input.GetMouseButtonUp (0)) {
					RaycastHit HitInfo;
					Ray touchRay = Camera.main.ScreenPointToRay (Input.mousePosition);
					if (Physics.Raycast (touchRay, out HitInfo, Mathf.Infinity, MyTouchMask.value)) {
						// The hit collider may sit on a child of the tile, so the TileInfo is
						// looked up through its parents.
						ivRobotGridDest = GridSquare (HitInfo.collider.gameObject.GetComponentInParent<TileInfo> ());
						BuildPath (ivRobotGridDest.x, ivRobotGridDest.y);
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Checks whether one more MoveForward may be appended by replaying MoveList from the robot's
	/// cell and heading to find where the path ends; Speak entries leave the walker unchanged.
	/// Example: at (2,2) facing 0 with [Speak, TurnRight, MoveForward], the path ends at (3,2)
	/// facing 1, so the candidate cell is (4,2).
	/// </summary>
	private bool CanForward(){
		int WalkFacing = curentFacing;
		int walkX = ivRobotGridPos.x;
		int walkY = ivRobotGridPos.y;
		for (int i = 0; i < MoveList.Count; i++) {
			switch (MoveList [i]) {
			case TrooperAction.TurnLeft:
				WalkFacing--;
				if (WalkFacing < 0) {
					WalkFacing = 3;
				}
				break;
			case TrooperAction.TurnRight:
				WalkFacing++;
				if (WalkFacing > 3) {
					WalkFacing = 0;
				}
				break;
			case TrooperAction.MoveForward:
				switch (WalkFacing) {

				case 0:
					walkY++;
					break;
				case 1:
					walkX++;
					break;
				case 2:
					walkY--;
					break;
				case 3:
					walkX--;
					break;
				}
				break;
			}
		}
		// The tile-type test is made on the cell the path currently ends on, and passes outright
		// when that is the start cell. The cell one step ahead then only has to lie inside the
		// grid bounds.
		if (myTileGridManager.TileTypeFromGridCord (walkX, walkY) == 0 || (walkX == ivRobotGridPos.x && walkY == ivRobotGridPos.y)) {
			switch (WalkFacing) {

			case 0:
				walkY++;
				break;
			case 1:
				walkX++;
				break;
			case 2:
				walkY--;
				break;
			case 3:
				walkX--;
				break;
			}
			if (walkX < GridSquaresX && walkY < GridSquaresY && walkX >= 0 && walkY >= 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Lights (OnOff true) or resets (OnOff false) every tile the queued actions cover, replaying
	/// them from the given cell with curentFacing. The reset pass finds tiles by replaying the
	/// list, so it must run with the same list, start cell and heading used to draw. That is why
	/// edits reset first and redraw after.
	/// </summary>
	void DisplayPath(int startX, int startY, bool OnOff = true){
		int WalkFacing = curentFacing;
		int walkX = startX;
		int walkY = startY;
		// A list holding only the leading Speak has nothing to show.
		if (MoveList.Count > 1) {
			for (int i = 0; i < MoveList.Count; i++) {
				switch (MoveList [i]) {
				case TrooperAction.TurnLeft:
					WalkFacing--;
					if (WalkFacing < 0) {
						WalkFacing = 3;
					}
					break;
				case TrooperAction.TurnRight:
					WalkFacing++;
					if (WalkFacing > 3) {
						WalkFacing = 0;
					}
					break;
				case TrooperAction.MoveForward:
					// A forward move marks the cell it leaves with the heading it leaves in, given
					// as an arrow angle in degrees.
					switch (WalkFacing) {
					case 0:
						if (OnOff) {
							myTileGridManager.ActivateTile (walkX, walkY, 0);
						} else {
							myTileGridManager.ResetTile (walkX, walkY);
						}
						walkY++;
						break;
					case 1:
						if (OnOff) {
							myTileGridManager.ActivateTile (walkX, walkY, 90);
						} else {
							myTileGridManager.ResetTile (walkX, walkY);
						}
						walkX++;
						break;
					case 2:
						if (OnOff) {
							myTileGridManager.ActivateTile (walkX, walkY, 180);
						} else {
							myTileGridManager.ResetTile (walkX, walkY);
						}
						walkY--;
						break;
					case 3:
						if (OnOff) {
							myTileGridManager.ActivateTile (walkX, walkY, 270);
						} else {
							myTileGridManager.ResetTile (walkX, walkY);
						}
						walkX--;
						break;
					}
					break;
				}
				// After every action, turns and Speak included, the walker's current cell is
				// marked with the current heading. A turn in place therefore re-marks that cell,
				// and the end cell shows the final heading.
				switch (WalkFacing) {
				case 0:
					if (OnOff) {
						myTileGridManager.ActivateTile (walkX, walkY, 0);
					} else {
						myTileGridManager.ResetTile (walkX, walkY);
					}
					break;
				case 1:
					if (OnOff) {
						myTileGridManager.ActivateTile (walkX, walkY, 90);
					} else {
						myTileGridManager.ResetTile (walkX, walkY);
					}
					break;
				case 2:
					if (OnOff) {
						myTileGridManager.ActivateTile (walkX, walkY, 180);
					} else {
						myTileGridManager.ResetTile (walkX, walkY);
					}
					break;
				case 3:
					if (OnOff) {
						myTileGridManager.ActivateTile (walkX, walkY, 270);
					} else {
						myTileGridManager.ResetTile (walkX, walkY);
					}
					break;
				}

			}
			// Tells the context menu whether a walkable path is now shown.
			ContextMenuControler.HaveValidWalkPath (OnOff);
		}else{
			Debug.Log("No Path to display!!");
		}
	}

	/// <summary>
	/// Starts playback; ignored while a walk runs or when nothing is queued.
	/// </summary>
	public void StartWalkPath(){
		if (!walkPath) {
			if (MoveList.Count > 0) {
				if (MyTrooperlook != null) {
					MyTrooperlook.ResetLookRecon (false);
				}
				ContextMenuControler.Moving = true;
				StartCoroutine(Walkpath ());
			}
		}
	}

	/// <summary>
	/// Only clears the flag. Walkpath notices at its next loop check, then finishes the action in
	/// progress in its second loop before committing the final cell.
	/// </summary>
	public void StopWalkPath(){
		walkPath = false;
	}

	/// <summary>
	/// Plays MoveList on the robot. It sends the next action only on a frame when the sensors
	/// report neither walking nor turning and the previous action has reached full progress. Every
	/// frame it animates the markers from the current action's progress.
	/// </summary>
	IEnumerator Walkpath(){
		float Step = 0.0f;
		isDone = false;
		int iX = ivRobotGridPos.x;
		int iY = ivRobotGridPos.y;
		int index = 0;
		float moveTimer = 1f;
		float NoRobotDivIden = 8;
		float timer = 0;
		LLegHunderd = false; RLegHunderd = false;
		walkTimer = 0.0f;
		StepCount = 0;
		StepTotal = 0.0f;
		bool GoToNext = true;
		walkPath = true;
		if (NoRobot) {
			moveTimer = 1.0f;
		}
		int ActionType = -1;
		facing = curentFacing;
		int lastFacing = facing;
		// A trailing Speak is appended if missing, so the list ends on an action that finishes
		// without waiting on the robot.
		if(MoveList[MoveList.Count-1] != TrooperAction.Speak){
			MoveList.Add (TrooperAction.Speak);
		}

		// Waits until the look controller reports it can look before taking over; looking is then
		// switched off on every frame of the walk.
		if (MyTrooperlook != null) {
			while (!MyTrooperlook.CanLook) {
				yield return null;
			}
		}
		Vector3 CommandGoalPOS = commandRobotMarker.transform.position;
		Vector3 TrooperGoalPOS = trooperRobotMarker.transform.position;
		Vector3 CommanderStartPOS = commandRobotMarker.transform.position;
		Vector3 TrooperStartPOS = trooperRobotMarker.transform.position;
		Quaternion GoalROT = commandRobotMarker.transform.rotation;
		Quaternion StartROT = commandRobotMarker.transform.rotation;
		while (walkPath) {
			if (MyTrooperlook != null) {
				MyTrooperlook.SetCanLook (false);
			}
			if (!ss.walking && !ss.turning) {
				this.GoToNextState = GoToNext;
				if (GoToNext) {
					GoToNext = false;
					if (index < MoveList.Count) {
						// After a forward move, the trooper tile lit on arrival is switched off
						// before the next action starts.
						if(index-1 >= 0){
							if(MoveList[index-1] == TrooperAction.MoveForward){
								myTileGridManager.TurnOffTrooperTile(iX,iY,facing);
							}
						}
						switch (MoveList [index]) {
						case TrooperAction.Speak:

							Debug.Log ("I'm saying a thing Index =" + index);
							// Only a Speak at the head of the list plays a sound; later Speak
							// entries just pause in the progress switch below.
							if (index == 0) {
								RobotDeviceCommand.SpeakRandom (OnTheMoveSounds, false);
								yield return new WaitForSeconds (0.33f);
							}
							ActionType = 0;
							vTimer = 0;
							break;
						case TrooperAction.TurnLeft:
							ActionType = 1;
							Debug.Log ("I'm TurnLeft");
							facing--;
							iIsTurning = -1;
							if (facing < 0) {
								facing = 3;
							}
							GoalROT = Quaternion.Euler (0, facing * 90, 0);
							StartROT = commandRobotMarker.transform.rotation;
							print ("SENT TURN LEFT TO ROBOT!!!!!!!!!!!!!!!!!!");
							// The gyro is zeroed and given 0.33 s to settle before the turn is
							// sent, so gy measures just this turn.
							if (!NoGyro) {
								RobotDeviceCommand.ResetGyro ();
								yield return new WaitForSeconds (0.33f);
								Step = 0.0f;
								RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.LEFT, turningStepCount, true, null);
								VideoService.Walking = true;
								RLegHunderd = false; LLegHunderd = false;
								walkTimer = 0;
								StepDist = 0.0f;
								StepCount = 0;
							} else {
								Step = 0.0f;
								RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.LEFT, turningStepCountNoGyro, true, null);
								VideoService.Walking = true;
								turnTimer = 0;
								LastStep = turningStepCountNoGyro;
								StepCount = 0;
								StepTotal = 0.0f;
							}
							break;
						case TrooperAction.TurnRight:
							ActionType = 2;
							Debug.Log ("I'm TurnRight");
							facing++;
							iIsTurning = -1;
							if (facing > 3) {
								facing = 0;
							}
							GoalROT = Quaternion.Euler (0, facing * 90, 0);
							StartROT = commandRobotMarker.transform.rotation;
							print ("SENT TURN RIGHT TO ROBOT!!!!!!!!!!!!!!!!!!");
							if (!NoGyro) {
								RobotDeviceCommand.ResetGyro ();
								yield return new WaitForSeconds (0.33f);
								Step = 0.0f;
								RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.RIGHT, turningStepCount, true, null);
								VideoService.Walking = true;
								RLegHunderd = false; LLegHunderd = false;
								walkTimer = 0;
								StepDist = 0.0f;
								StepCount = 0;
							} else {
								Step = 0.0f;
								RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.RIGHT, turningStepCountNoGyro, true, null);
								VideoService.Walking = true;
								turnTimer = 0;
								LastStep = turningStepCountNoGyro;
								StepCount = 0;
								StepTotal = 0.0f;
							}
							break;
						case TrooperAction.MoveForward:
							ActionType = 3;
							robotDistanceMovedFrac = -1f;
							// iX and iY advance to the target cell now, so the trooper tile and
							// goal positions refer to the destination while the robot is still
							// moving.
							myTileGridManager.ResetTile (iX, iY);
							switch (facing) {
							case 0:
								iY++;
								break;
							case 1:
								iX++;
								break;
							case 2:
								iY--;
								break;
							case 3:
								iX--;
								break;
							}
							CommandGoalPOS = CommandGridSquarePos (iX, iY);
							TrooperGoalPOS = TrooperGridSquarePos (iX, iY);
							CommanderStartPOS = commandRobotMarker.transform.position;
							TrooperStartPOS = trooperRobotMarker.transform.position;
							myTileGridManager.TurnOnTrooperTile (iX, iY, facing);
							RLegHunderd = false; LLegHunderd = false;
							print ("SENT WALK TO ROBOT!!!!!!!!!!!!!!!!!!");
							Step = 0.0f;
							RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.FORWARD, walkFwdStepCount, true, null);
							VideoService.Walking = true;
							walkTimer = 0;
							LastStep = walkFwdStepCount;
							StepCount = 0;
							StepTotal = 0.0f;
							break;
						}
					}
					// index passes the list end by one before the loop stops. With 4 actions,
					// indices 0 to 3 are sent, the next ready pass sends nothing and moves index
					// to 5, and only then does walkPath become false, so the last action must
					// finish first.
					index++;
					if (index > MoveList.Count) {
						walkPath = false;
					}
				}
			} else {
				Debug.Log (" waiting on ROBOT --- Walking = " + ss.walking + " Turning = " + ss.turning);
			}

			// Progress for the current action; setting GoToNext lets the next ready frame send the
			// following action.
			switch (ActionType) {
			case 0:
				Debug.Log (" In loop one Step = " + Step);
				GoToNext = true;
				// Speak finishes at once but holds the loop for half a second.
				yield return new WaitForSeconds (0.5f);
				break;
			case 1:
				if (!NoGyro) {
					Step = WalkTurnLeftStepAmount ();
					// Turn progress never goes backward. Gyro jitter cannot swing the markers
					// back, and a stopped robot (which reads 0) is judged on the turn it made,
					// because Step is held at its highest value so far.
					if (Step > StepDist) {
						StepDist = Step;
					} else {
						Step = StepDist;
					}
					// Once the robot has stopped, a turn short of 0.95 is topped up. Example:
					// stopping at 72 degrees gives 0.8, so smallturnStepCount steps are sent,
					// while stopping at 60 degrees gives about 0.67, so turningStepCount steps are
					// sent again. From 0.95 upward, progress is snapped to 1.
					if (!VideoService.Walking) {
						if (Step < 0.95) {
							Debug.Log ("Still turning !!!");
							if (Step > 0.7f) {
								RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.LEFT, smallturnStepCount, true, null);
								VideoService.Walking = true;
							} else {
								RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.LEFT, turningStepCount, true, null);
								VideoService.Walking = true;
							}
						} else {
							Step = 1.0f;
						}
					}
				} else {
					// The raw value is completed steps plus a time fraction, so dividing by the
					// step count gives the share of the quarter turn.
					Step = WalkTurnNoGYROStepAmount ();
					Step = Step / turningStepCountNoGyro;
				}
				Debug.Log ("Left turn Step = " + Step);
				// The commander marker eases from its own current rotation toward the goal each
				// frame, while the trooper marker shows the exact progress between the start and
				// goal rotations.
				commandRobotMarker.transform.rotation = Quaternion.Lerp (commandRobotMarker.transform.rotation, GoalROT, Step);
				trooperRobotMarker.transform.rotation = Quaternion.Lerp (StartROT, GoalROT, Step);
				if (Step >= 1.0f) {
					GoToNext = true;
				}
				break;
			case 2:
				// Mirrors the left turn, using the gyro progress measured for a right turn.
				if (!NoGyro) {
					Step = WalkTurnRightStepAmount ();
					if (Step > StepDist) {
						StepDist = Step;
					} else {
						Step = StepDist;
					}
					if (!VideoService.Walking) {
						if (Step < 0.95) {
							Debug.Log ("Still turning !!!");
							if (Step > 0.7f) {
								RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.RIGHT, smallturnStepCount, true, null);
								VideoService.Walking = true;
							} else {
								RobotDeviceCommand.Walk (RobotDeviceCommand.WalkingDirection.RIGHT, turningStepCount, true, null);
								VideoService.Walking = true;
							}
						} else {
							Step = 1.0f;
						}
					}
				} else {
					Step = WalkTurnNoGYROStepAmount ();
					Step = Step / turningStepCountNoGyro;
				}
				Debug.Log ("Right turn Step = " + Step);
				commandRobotMarker.transform.rotation = Quaternion.Lerp (commandRobotMarker.transform.rotation, GoalROT, Step);
				trooperRobotMarker.transform.rotation = Quaternion.Lerp (StartROT, GoalROT, Step);
				if (Step >= 1.0f) {
					GoToNext = true;
				}
				break;
			case 3:
				// Example with walkFwdStepCount 2: an ss.steps of 1 gives StepCount 1, so Step is
				// 0.5 plus a quarter per second until the next report. With no reports at all, the
				// timer alone brings Step to 1 after four seconds.
				Step = WalkFWDStepAmount ();
				Step = Step / walkFwdStepCount;
				// Both markers move from where they stood when the forward move was sent toward
				// the goal cell's positions.
				commandRobotMarker.transform.position = Vector3.Lerp (CommanderStartPOS, CommandGoalPOS, Step);
				trooperRobotMarker.transform.position = Vector3.Lerp (TrooperStartPOS, TrooperGoalPOS, Step);
				if (Step >= 1.0f) {
					GoToNext = true;
				}
				break;
			}
			yield return null;
		}
		// Reached after a stop request or once the list is done, and finishes the last action.
		// Turns and Speak snap to completion, while a forward move keeps following the sensor
		// progress until it reaches 1.
		while (Step < 1.0f) {
			Debug.Log (" In loop Two Step = " + Step + " Action type = " + ActionType);
			if (MyTrooperlook != null) {
				MyTrooperlook.SetCanLook (false);
			}
			switch (ActionType) {
			case 0:
				Step = 1.0f;
				break;
			case 1:
				Step = 1.0f;
				commandRobotMarker.transform.rotation = Quaternion.Lerp (commandRobotMarker.transform.rotation, GoalROT, Step);
				trooperRobotMarker.transform.rotation = Quaternion.Lerp (trooperRobotMarker.transform.rotation, GoalROT, Step);
				break;
			case 2:
				Step = 1.0f;
				commandRobotMarker.transform.rotation = Quaternion.Lerp (commandRobotMarker.transform.rotation, GoalROT, Step);
				trooperRobotMarker.transform.rotation = Quaternion.Lerp (trooperRobotMarker.transform.rotation, GoalROT, Step);
				break;
			case 3:
				Step = WalkFWDStepAmount ();
				commandRobotMarker.transform.position = Vector3.Lerp (CommanderStartPOS, CommandGoalPOS, Step);
				trooperRobotMarker.transform.position = Vector3.Lerp (TrooperStartPOS, TrooperGoalPOS, Step);
				break;
			}
			yield return null;
		}
		// The path is cleared before ivRobotGridPos and curentFacing are updated, because the
		// reset pass must replay the list from the start cell and heading it was drawn from.
		myTileGridManager.ResetTile (iX, iY);
		ClearPath ();
		ivRobotGridPos.x = iX;
		ivRobotGridPos.y = iY;
		ivRobotGridDest = ivRobotGridPos;
		curentFacing = facing;
		// Lets the context menu refresh, then signals completion and hands looking back to the
		// look controller.
		ContextMenuControler.CheckStates ();
		isDone = true;
		if (MyTrooperlook != null) {
			MyTrooperlook.SetCanLook (true);
		}
		Debug.Log ("Walk Done");
	}

	/// <summary>
	/// Resets the drawn tiles before emptying the list; in the other order the reset pass would
	/// have nothing to replay.
	/// </summary>
	public void ClearPath(){
		DisplayPath(ivRobotGridPos.x,ivRobotGridPos.y,false);
		MoveList.Clear ();
	}
	
	/// <summary>
	/// Appends one manual action: 0 turns left, 1 turns right, and 2 moves forward if CanForward
	/// allows; any other code changes nothing. An empty list first gets its leading Speak. Ignored
	/// while walking. The path is undrawn before the edit and redrawn after it.
	/// </summary>
	public void AddMove(int Move){
		if (!walkPath) {
			if(MoveList.Count == 0){
				MoveList.Add(TrooperAction.Speak);
			}
			int Index = MoveList.Count;
			DisplayPath(ivRobotGridPos.x,ivRobotGridPos.y,false);
			switch (Move) {
			case 0:
				MoveList.Add (TrooperAction.TurnLeft);
				break;
			case 1:
				MoveList.Add (TrooperAction.TurnRight);
				break;
			case 2:
				if (CanForward ()) {
					MoveList.Add (TrooperAction.MoveForward);
				} else {
					Debug.Log ("Cant forward");
				}
				break;
			default:
				Debug.Log ("Move Not Found!!!");
				break;
			}
			DisplayPath(ivRobotGridPos.x,ivRobotGridPos.y,true);
		}
	}

	/// <summary>
	/// Drops the last action, which after BuildPath is the trailing Speak. With two or fewer
	/// entries (the leading Speak and at most one action), it clears the whole list instead, so the
	/// Speak is never left alone.
	/// </summary>
	public void RemoveMove() {
		if (!walkPath) {
			int Index = MoveList.Count;
			if (Index > 2) {
				DisplayPath (ivRobotGridPos.x, ivRobotGridPos.y, false);
				MoveList.RemoveAt (Index - 1);
				DisplayPath (ivRobotGridPos.x, ivRobotGridPos.y, true);
			} else {
				ClearPath ();
			}
		}
	}

	/// <summary>
	/// Plans a route to the goal cell without checking tile types. It walks the axis with the
	/// larger distance first (Y on a tie), then the other axis. For every cell it adds the turns
	/// needed from the working heading and one MoveForward, and a reversal is two TurnLefts.
	/// Example from (0,0) facing 0 to (2,1): Speak, TurnRight, MoveForward, MoveForward, TurnLeft,
	/// MoveForward, Speak.
	/// </summary>
	private void BuildPath(int GoalX, int GoalY){
		int timeOut = 100;
		lastMoveDir = -1;
		int DeltaX = GoalX - ivRobotGridPos.x;
		int DeltaY = GoalY - ivRobotGridPos.y;
		bool csecondChoice = false;
		bool rsecondChoice = false;
		// facing serves as the planning heading here and is reset from curentFacing when a walk
		// starts.
		facing = curentFacing;
		if (MoveList.Count > 0) {
			ClearPath ();
		}
		if (Math.Abs (DeltaX) > Mathf.Abs (DeltaY)) {
			csecondChoice = true;
			rsecondChoice = false;
		} else {
			csecondChoice = false;
			rsecondChoice = true;
		}
		// When the goal is the robot's own cell, the loop never runs and the list holds a single
		// Speak, which DisplayPath will not draw.
		while (DeltaX != 0 || DeltaY != 0) {
			if (MoveList.Count == 0) {
				MoveList.Add (TrooperAction.Speak);
			}
			if (DeltaX != 0 && csecondChoice) {
				if (DeltaX > 0) {
					moveDir = 1;
				} else {
					moveDir = 3;
				}
			} else {
				if (DeltaY > 0) {
					moveDir = 0;
				} else {
					moveDir = 2;
				}
			}
			switch (moveDir) {
			case 0:
				switch (facing) {
				case 0:
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 1:
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 2:
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 3:
					MoveList.Add (TrooperAction.TurnRight);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				}
				facing = 0;
				DeltaY--;
				if (DeltaY == 0) {
					rsecondChoice = false;
					if (DeltaX != 0) {
						csecondChoice = true;
					}
				}
				break;
			case 1:
				switch (facing) {
				case 0:
					MoveList.Add (TrooperAction.TurnRight);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 1:
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 2:
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 3:
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				}
				facing = 1;
				DeltaX--;
				if (DeltaX == 0) {
					csecondChoice = false;
					if (DeltaY != 0) {
						rsecondChoice = true;
					}
				}
				break;
			case 2:
				switch (facing) {
				case 0:
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 1:
					MoveList.Add (TrooperAction.TurnRight);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 2:
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 3:
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				}
				facing = 2;
				DeltaY++;
				if (DeltaY == 0) {
					rsecondChoice = false;
					if (DeltaX != 0) {
						csecondChoice = true;
					}
				}
				break;
			case 3:
				switch (facing) {
				case 0:
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 1:
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.TurnLeft);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 2:
					MoveList.Add (TrooperAction.TurnRight);
					MoveList.Add (TrooperAction.MoveForward);
					break;
				case 3:
					MoveList.Add (TrooperAction.MoveForward);
					break;
				}
				facing = 3;
				DeltaX++;
				if (DeltaX == 0) {
					csecondChoice = false;
					if (DeltaY != 0) {
						rsecondChoice = true;
					}
				}
				break;
			}
			// Caps the loop at 100 cells; a capped path is still finished with a Speak and drawn.
			timeOut--;
			if (timeOut == 0) {
				Debug.Log ("Looped 1000 times Failed to find Path!!!");
				break;
			}
		}
		MoveList.Add (TrooperAction.Speak);
		DisplayPath(ivRobotGridPos.x,ivRobotGridPos.y,true);
	}

	/// <summary>
	/// Queues two left turns and one step forward from the robot's cell, then starts the walk. The
	/// step is left out if CanForward refuses it.
	/// </summary>
	public void FallBackPath(){
		facing = curentFacing;
		if (MoveList.Count > 0) {
			ClearPath ();
		}
		AddMove(0);
		AddMove(0);
		AddMove(2);
		StartWalkPath();
	}

	/// <summary>
	/// This is the no-gyro counterpart of the function above, using turningStepCountNoGyro. When
	/// the robot is not walking, it returns the whole step count, so the caller's division by the
	/// step count gives 1.0.
	/// </summary>
	public float WalkTurnNoGYROStepAmount(){
		if (VideoService.Walking) {
			// turnTimer adds TurnSmooth of a step per second and restarts at each new sensor step
			// report, bridging the gap between reports. Example with turningStepCountNoGyro 10: an
			// ss.steps of 4 gives StepCount 6, and after half a second turnTimer is 0.665, so the
			// caller gets 6.665 / 10.
			turnTimer += Time.deltaTime * TurnSmooth;
			StepTimer += Time.deltaTime;
			if (ss.turning && LastStep != ss.steps) {
				LastStep = ss.steps;
				StepTime = StepTimer;
				StepTimer = 0.0f;
				turnTimer = 0;
			}
			StepCount = turningStepCountNoGyro - LastStep;
			Debug.Log ("Step Count = " + ss.steps + " walksteps = " + turningStepCountNoGyro + " LastStep = " + LastStep);
		} else {
			return turningStepCountNoGyro;
		}
		return StepCount + turnTimer;
	}

	/// <summary>
	/// Share of a step added per second between sensor reports in WalkFWDStepAmount.
	/// </summary>
	public float walkSmooth = 0.5f;
	public float TurnSmooth = 1.33f;
	public float WalkFWDStepAmount(){
		// The timer grows even while not walking, so the returned amount keeps rising after the
		// robot stops.
		walkTimer += Time.deltaTime * walkSmooth;
		if (VideoService.Walking) {
			StepTimer += Time.deltaTime;
			if (ss.walking && LastStep != ss.steps) {
				LastStep = ss.steps;
				StepTime = StepTimer;
				StepTimer = 0.0f;
				walkTimer = 0;
			}
			StepCount = walkFwdStepCount - LastStep;
		}
		return StepCount + walkTimer;
	}

	/// <summary>
	/// Turn progress from the gyro as a share of 90 degrees; 0 unless the robot is both walking and
	/// turning.
	/// </summary>
	public float WalkTurnLeftStepAmount(){
		float retval = 0.0f;
		if (VideoService.Walking && ss.turning) {
			retval = ss.gy / 90.0f;
		}
		Debug.Log ("Turn Left Step Count = " + retval);
		return retval;
	}

	public float WalkTurnRightStepAmount(){
		float retval = 0.0f;
		if (VideoService.Walking && ss.turning) {
			// Divided by -90, so progress is positive when gy is negative.
			retval = ss.gy / -90.0f;
		}
		Debug.Log ("Turn Right Step Count = " + retval);
		return retval;
	}

	public IntVector2 GridSquare(TileInfo Tile){
		return Tile.GetGridPOS ();
	}

	/// <summary>
	/// The commander and trooper markers take their world positions from separate grid conversions
	/// in the tile manager.
	/// </summary>
	public Vector3 CommandGridSquarePos(int iX, int iY) {
		return myTileGridManager.WorldCordFromCommandGridCord (iX, iY);
	}

	public Vector3 CommandGridSquarePos(IntVector2 POS) {
		return myTileGridManager.WorldCordFromCommandGridCord (POS.x, POS.y);
	}

	public Vector3 TrooperGridSquarePos(int iX, int iY) {
		return myTileGridManager.WorldCordFromTrooperGridCord (iX, iY);
	}

	public Vector3 TrooperGridSquarePos(IntVector2 POS) {
		return myTileGridManager.WorldCordFromTrooperGridCord (POS.x, POS.y);
	}

	/// <summary>
	/// Sets acceptInput back to true after the given delay, 0.33 seconds by default.
	/// </summary>
	public void InputOnDelay(float time =0.33f){
		StartCoroutine (_InputOnDelay (time));
	}

	IEnumerator _InputOnDelay(float Time){
		yield return new WaitForSeconds(Time);
		acceptInput = true;
	}
}
