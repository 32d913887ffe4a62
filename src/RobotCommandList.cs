/*
 * Serializable, named sequence of motor commands that Robot_Manager steps through.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RobotCommandList
{
	public string Name;

	public List<RobotCommand> CommandList;

	public RobotCommandList()
	{
		Name = "Name";
		CommandList = new List<RobotCommand>();
	}
}

[System.Serializable]
public class RobotCommand
{
	public CommandType CommandType;

	public MotorID MotorId;
	public int Position;
	/// <summary>
	/// Milliseconds: the move duration for MOVE_MOTOR and the pause length for DELAY.
	/// </summary>
	public int Time;
}
