/*
 * Rotates a UI image about z in fixed angular steps while unpaused, raising OnStepTaken after each
 * step. Steps are counted modulo HackMinigameManager.circleStepDivisions. Init sets the step
 * angle, reveals the image after a delay staggered by sibling order, and picks a random direction.
 * The stepping flag lets only one step coroutine run at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace WelbeRel
{
	[RequireComponent(typeof(Image))]
	public class Circle : MonoBehaviour
	{
		static float rotationStep = 30f; // divisiones de 12, 360/12

		[SerializeField] Sprite selectedSprite;
		[HideInInspector] public Image theImage;
		Sprite originalSprite;

		//Events
		public Action OnStepTaken;

		public bool unPaused = false;
		public float stepDuration = 1f;
		public float randomDir = 0f;
		public bool stepping = false;

		public int circleStepsMoved = 0;

		void Awake(){
			theImage = GetComponent<Image>();
			originalSprite = theImage.sprite;
		}

		public void Init(){
			// This is integer division, and the result is shared by every circle because the field
			// is static: 12 divisions give 30 degrees.
			rotationStep = 360/HackMinigameManager.circleStepDivisions;
			theImage.enabled = false;
			Invoke("DelayedImage", 0.3f + transform.GetSiblingIndex()*0.3f);
			randomDir = .5f > UnityEngine.Random.value ? 1 : -1;
			circleStepsMoved = 0;
			unPaused = true;
		}

		void Update(){
			if(unPaused && !stepping) StartCoroutine(TakeNextRotationStep());
		}

		IEnumerator TakeNextRotationStep(){
			float eulerStartZ = this.transform.localRotation.eulerAngles.z;
			float eulerEndZ = eulerStartZ + randomDir*rotationStep;
			float timeEllapsed = 0f;
			// Copied so that a change to stepDuration, such as on selection, only affects the next
			// step.
			float currentStepDuration = stepDuration;
			
			stepping = true;
			
			do{
				timeEllapsed += Time.deltaTime;
				this.transform.localRotation = Quaternion.Euler(Vector3.forward * Mathf.LerpAngle(eulerStartZ, eulerEndZ, timeEllapsed/currentStepDuration));
				yield return new WaitForEndOfFrame();
			}while(timeEllapsed < currentStepDuration);

			// Snaps to the exact end angle, since the last frame's time can overshoot the
			// duration.
			this.transform.localRotation = Quaternion.Euler(Vector3.forward * eulerEndZ);
			circleStepsMoved++;
			// The count wraps, so after 12 steps of 12 it is back to 0 and holds only the position
			// within one turn.
			circleStepsMoved %= HackMinigameManager.circleStepDivisions;

			if(OnStepTaken != null) OnStepTaken();
			stepping = false;
		}

		public void SetSelectedSprite(bool selected){
			theImage.sprite = selected ? selectedSprite : originalSprite;
		}

		public bool ToggleRotationState(){
			return unPaused = !unPaused;
		}

		void DelayedImage(){
			theImage.enabled = true;
		}
	}
}
