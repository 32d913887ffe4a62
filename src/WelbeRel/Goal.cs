/*
 * A Circle with only an empty constructor added, so it behaves exactly as Circle.
 */
using UnityEngine;

namespace WelbeRel
{
	public class Goal : Circle
	{

		public Goal()
		{
		}

	}
}
