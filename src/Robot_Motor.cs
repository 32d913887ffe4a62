/*
 * Drives one joint's local rotation as a 0 to 100 position blended between two Euler poses. It
 * either follows MotorPosition directly or, after Run, eases toward a target over a set time.
 */
using UnityEngine;

public class Robot_Motor : MonoBehaviour
{
	public Robot_Manager RobotManager;
	public MotorID MotorId;
	public Transform MotorTransform;

	public Vector3 MotorStartPos;
	public Vector3 MotorEndPos;

	public int MotorPosition;
	public int MotorTime;

	private int _MotorStartPosition;
	private float _CurrentMotorPosition;

	private bool _IsRunning;

	private float _RunningTime;

	// Use this for initialization
	void Start()
	{
		// Registers with the manager so the manager can find it by MotorId and poll it through
		// CheckIfItRunning.
		RobotManager.RobotMotorList.Add( this );
		RobotManager.MotorSellected = this;
		MotorTransform = transform;

		_MotorStartPosition = MotorPosition;
		_CurrentMotorPosition = MotorPosition;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!_IsRunning)
		{
			UpdateStoppedMotor();
		}
		else
		{
			UpdateRunningMotor();
		}
	}

	void UpdateStoppedMotor()
	{
		_CurrentMotorPosition = MotorPosition;
		// Position is a percentage: 50 gives the rotation halfway between MotorStartPos and
		// MotorEndPos.
		MotorTransform.localRotation = Quaternion.Lerp(Quaternion.Euler(MotorStartPos), Quaternion.Euler(MotorEndPos), _CurrentMotorPosition * 0.01f);
	}

	void UpdateRunningMotor()
	{
		// Elapsed time is kept in milliseconds to match MotorTime.
		_RunningTime += Time.deltaTime * 1000.0f;
		if (_RunningTime >= MotorTime)
		{
			_IsRunning = false;
			_CurrentMotorPosition = MotorPosition;
		}

		// Example: moving from 0 to 100 over 1000 ms, after 250 ms t is 0.25 and f is 25.
		float t = _RunningTime / MotorTime;
		float f = Mathf.Lerp(_CurrentMotorPosition, MotorPosition, t);

		MotorTransform.localRotation = Quaternion.Lerp(Quaternion.Euler(MotorStartPos), Quaternion.Euler(MotorEndPos), f *0.01f);
	}

	public void Run(int _position, int _time)
	{
		_IsRunning = true;
		_RunningTime = 0.0f;
		MotorPosition = _position;
		MotorTime = _time;
	}

	public void ResetMotroPositin()
	{
		_CurrentMotorPosition = _MotorStartPosition;
		MotorPosition = _MotorStartPosition;
	}

	public bool CheckIfItRunning()
	{
		return _IsRunning;
	}
}
