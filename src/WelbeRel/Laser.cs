/*
 * Plays the laser's fire animation when CircleManager finds the circles aligned, and stops the
 * hack time count. OnLaserHitGoal reports success to HackMinigameManager.
 */
using UnityEngine;

namespace WelbeRel
{
	[RequireComponent(typeof(Animator))]
	public class Laser : MonoBehaviour
	{
		HackMinigameManager hackManager;
		Animator laserAnimator;
		/// <summary>
		/// Stays -1 until RotationRandomizer picks a step from 1 to divisions-1.
		/// </summary>
		public int placedInStep = -1;

		void Start(){
			laserAnimator = GetComponent<Animator>();
			hackManager = FindObjectOfType<HackMinigameManager>();
		}

		public void Fire(){
			laserAnimator.enabled = true;
			laserAnimator.SetTrigger("Fire");
			hackManager.shouldCountTime = false;
			SoundService.Play("Access_ButtonStop");
		}

		void OnLaserHitGoal(){
			hackManager.OnSuccess();
		}
	}
}
