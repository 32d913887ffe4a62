/*
 * Describes one patrol move as a Mode plus an ordered list of route steps, each step being a Step
 * value with a repeat count.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using Vuforia;

public class PatrolBuilderState : MonoBehaviour 
{
	public class Move
	{
		public enum Mode
		{
			NONE,
			STAND,		
			ROUTE
		}
		public enum Step
		{
			NONE,
			WALK_FORWARD,
			TURN_LEFT,
			TURN_RIGHT,
			WALK_BACK
		}
		public class RouteStep
		{
			public Step step  = Step.NONE;
			public int 	count = 1;
		}
		
		public Mode								mode    = Mode.NONE;
		public List<RouteStep>					route 	= new List<RouteStep>();
		/// <summary>
		/// Appends one step, with a count of 1 unless given, and returns the new route length. For
		/// example, the third call returns 3.
		/// </summary>
		public int add(Step step, int count = 1)
		{
			RouteStep rs = new RouteStep();
			rs.step = step;
			rs.count = count;
			route.Add(rs);
			return route.Count;
		}
	}
}
