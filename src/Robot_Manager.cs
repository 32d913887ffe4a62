/*
 * Plays a RobotCommandList on the registered Robot_Motor components in a loop. When idle it waits
 * Pause seconds, resets every motor to its start position and restarts at the first command. While
 * running it issues at most one command per frame, holding on a DELAY countdown or on a
 * WAIT_MOTORS barrier until no motor reports running. Motors add themselves to RobotMotorList in
 * their own Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Robot_Manager : MonoBehaviour
{
	public float Pause = 1.0f;

	private float _Timer;

	[HideInInspector]
	public List<Robot_Motor> RobotMotorList;

	[HideInInspector]
	public Robot_Motor MotorSellected;

	public RobotCommandList RobotCommandList;

	[HideInInspector]
	public List<UnityEngine.UI.Button> CommandListButtons;

	public string JsonData;

	public int ScrollPosition;

	public bool _MotorsStillRunning;
	public bool _WaitForMotros;
	public bool _Running;
	public float _WaitForDelay;

	public int _CommandIndex;

	// Use this for initialization
	void Start()
	{
		// Starting above Pause makes the first run begin on the first frame, as long as Pause is
		// below 100.
		_Timer = 100.0f;
	}

	void Update()
	{
		if (RobotCommandList == null)
		{
			_Timer = 100.0f;
			return;
		}

		if (_Running)
		{
			// The running flag is refreshed before Run, so a WAIT_MOTORS barrier sees this frame's
			// motor state.
			CheckForMotorsEnded();
			Run();
		}
		else
		{
			if (_Timer >= Pause)
			{
				// Reset to zero here and only counted while idle, so Pause measures the gap after
				// a run ends.
				_Timer = 0;
				ResetMotros();
				_Running = true;
				_CommandIndex = 0;
			}
			else
			{
				_Timer += Time.deltaTime;
			}
		}
	}

	void ResetMotros()
	{
		for (int i = 0; i < RobotMotorList.Count; i++)
		{
			RobotMotorList[i].ResetMotroPositin();
		}
	}

	void CheckForMotorsEnded()
	{
		_MotorsStillRunning = false;
		for (int i = 0; i < RobotMotorList.Count; i++)
		{
			if (RobotMotorList[i].CheckIfItRunning())
			{
				_MotorsStillRunning = true;
			}
		}
	}

	void Run()
	{
		if (_WaitForDelay > 0)
		{
			_WaitForDelay -= Time.deltaTime;
			return;
		}

		if (_WaitForMotros)
		{
			if (_MotorsStillRunning)
			{
				return;
			}
			else
			{
				_WaitForMotros = false;
			}
		}

		// A command may be MOVE_MOTOR, WAIT_MOTORS or DELAY; each check acts only on its own type,
		// and then the index moves on.
		if (_CommandIndex < RobotCommandList.CommandList.Count)
		{
			CheckMoveMotorCommand(_CommandIndex);
			CheckWaitForMotors(_CommandIndex);
			CheckForDelay(_CommandIndex);

			_CommandIndex++;
		}
		else
		{
			// After the last command, the run ends only once every motor has stopped.
			if (!_MotorsStillRunning)
			{
				_Running = false;
			}
		}
	}

	void CheckMoveMotorCommand(int _i)
	{
		if (RobotCommandList.CommandList[_i].CommandType == CommandType.MOVE_MOTOR)
		{
			for (int j = 0; j < RobotMotorList.Count; j++)
			{
				// Only the first motor with a matching id is driven.
				if (RobotMotorList[j].MotorId == RobotCommandList.CommandList[_i].MotorId)
				{
					RobotMotorList[j].Run(RobotCommandList.CommandList[_i].Position, RobotCommandList.CommandList[_i].Time );
					break;
				}
			}
		}
	}

	void CheckWaitForMotors(int _i)
	{
		if (RobotCommandList.CommandList[_i].CommandType == CommandType.WAIT_MOTORS)
		{
			_WaitForMotros = true;
		}
	}

	void CheckForDelay(int _i)
	{
		if (RobotCommandList.CommandList[_i].CommandType == CommandType.DELAY)
		{
			// Time is in milliseconds; example: 500 gives a 0.5 s wait, counted down in Run.
			_WaitForDelay = RobotCommandList.CommandList[_i].Time * 0.001f;
		}
	}
}
