/*
 * Runs the circle-alignment puzzle: the left input moves the selection through the active circles
 * and the right input pauses or resumes the selected one. Each completed step of any circle calls
 * CheckEndGame. Once all active circles are paused, it compares each circle's step count with the
 * laser's step and fires the laser on a full match. The selected circle turns
 * onSelectSpeedMultiplier times faster.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace WelbeRel{
	public class CircleManager : MonoBehaviour
	{
		[SerializeField] MicroActionLogic mal;
		[SerializeField] Circle[] circles;

		//Values
		int currentlySelectedCircle = 0;
		[HideInInspector] public int circlesPaused = 0;

		int activeCircles =-1;
		[SerializeField] int numberOfCircles = 3;
		public float minRotationStepDuration = 0.1f;
		public float minRotationSpeedLimit = 0.01f;
		public float maxRotationStepDuration = 1f;
		public float maxRotationSpeedLimit = 2f;

		[SerializeField] int onSelectSpeedMultiplier = 3;

		void Start(){
			foreach(Circle c in circles){
				c.gameObject.SetActive(false);
			}
			mal.LeftInputButton += TraverseCircles;
			mal.RightInputButton += ToggleSelectedCircleRotation;

			Init(numberOfCircles);
		}

		//Levels will call this method
		public void Init(int numberOfCircles){
			circlesPaused = 0;
			activeCircles = numberOfCircles;
			this.numberOfCircles = numberOfCircles;

			// Selection starts at the last active circle.
			currentlySelectedCircle = numberOfCircles-1;
			System.Random rand = new System.Random();

			for(int i=0; i<numberOfCircles; i++){
				circles[i] = circles[i];
				circles[i].gameObject.SetActive(true);
				
				// The step duration is drawn uniformly from min to max, 0.1 to 1 s with the
				// defaults.
				circles[i].stepDuration = (float)rand.NextDouble() * (maxRotationStepDuration - minRotationStepDuration) + minRotationStepDuration;
				// Removing before adding keeps a single subscription when Init runs again on the
				// same circles.
				circles[i].OnStepTaken -= CheckEndGame;
				circles[i].OnStepTaken += CheckEndGame;
				circles[i].Init();
			}

			circles[currentlySelectedCircle].SetSelectedSprite(true);
			circles[currentlySelectedCircle].stepDuration /= onSelectSpeedMultiplier;
		}

		public void TraverseCircles(){
			SoundService.Play("GenericButton");
			circles[currentlySelectedCircle].stepDuration *= onSelectSpeedMultiplier;
			// Selection moves down the indices and wraps: with 3 circles, index 0 goes to 2.
			circles[currentlySelectedCircle--].SetSelectedSprite(false);
			if(currentlySelectedCircle<0){
				currentlySelectedCircle = numberOfCircles-1;
			}
			circles[currentlySelectedCircle].SetSelectedSprite(true);
			circles[currentlySelectedCircle].stepDuration /= onSelectSpeedMultiplier;
			SetButtonState();
		}

		public void ToggleSelectedCircleRotation(){
			SoundService.Play("Access_ButtonStop");
			// ToggleRotationState returns the new running state, so true means the circle resumed
			// and no longer counts as paused.
			if(circles[currentlySelectedCircle].ToggleRotationState()) circlesPaused--;
			else circlesPaused++;
			SetButtonState();
		}

		public void CheckEndGame(){
			// A circle paused mid-step still finishes that step and raises OnStepTaken, so the
			// last pause leads here.
			if(circlesPaused == numberOfCircles){
				
				Laser laser = FindObjectOfType<Laser>();
				bool laserSuccess = true;
				for(int i=0; laserSuccess && i<numberOfCircles; i++){
					Circle currentCircle = circles[i];

					// A counter-rotating circle must match the complementary count. With 12
					// divisions and the laser at step 4, randomDir 1 needs 4 steps and randomDir
					// -1 needs (12-4)%12 = 8.
					if(currentCircle.randomDir == -1){
						if (currentCircle.circleStepsMoved != (HackMinigameManager.circleStepDivisions - laser.placedInStep) % HackMinigameManager.circleStepDivisions) laserSuccess = false;
					}else{
						if(currentCircle.circleStepsMoved != laser.placedInStep) laserSuccess = false;
					}
				}
				if(laserSuccess){
					laser.Fire();
				}
			}
		}

		void SetButtonState(){
			// Sends 1 to the gaze button while the selected circle rotates, 0 while it is paused.
			mal.ToggleGazeButtonState(circles[currentlySelectedCircle].unPaused ? 1 : 0);
		}

		public void SetAllCirclesRotation(bool state){
			for(int i=0; i<circles.Length; i++){
				circles[i].unPaused = state;
			}
		}
	}
}
