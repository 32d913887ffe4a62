/*
 * Turns the laser to a random step once at start, records that step in Laser.placedInStep, then
 * removes itself.
 */
using UnityEngine;

namespace WelbeRel{
	public class RotationRandomizer : MonoBehaviour {

		// Use this for initialization
		void Start () {
			RandomizeRotation();
			Destroy(this);
		}
	
		public void RandomizeRotation(){

			// The integer Range excludes its max, giving 0 to 11 for 12 divisions; 0 is raised to
			// 1.
			int randomStep = UnityEngine.Random.Range(0,HackMinigameManager.circleStepDivisions);
			if(randomStep == 0) randomStep++;
			if(randomStep == HackMinigameManager.circleStepDivisions) randomStep--;

			GetComponent<Laser>().placedInStep = randomStep;
			transform.Rotate(Vector3.forward * randomStep * 360f/HackMinigameManager.circleStepDivisions);
		}
	}
}
