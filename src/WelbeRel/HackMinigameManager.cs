/*
 * Starts the hacking minigame each time the component is enabled. It levels the camera, starts
 * ambient sound, prepares MicroActionLogic and wires its quit input to EndGame. EndGame fades the
 * sound and, after OnEventCooldown, restores the camera and cleans up. OnSuccess marks success
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace WelbeRel
{
	[RequireComponent(typeof(MicroActionLogic))]
	public class HackMinigameManager : MonoBehaviour
	{
		public static int circleStepDivisions = 12;

		//UI
		[SerializeField] bool gamePaused;
		[SerializeField] Image checkMark;
		[SerializeField] Text timeLimitText;

		//Values
		float timeEllapsed = 0;
		float hackTimeLimit = 20;
		[SerializeField] float OnEventCooldown = 1;

		public bool shouldCountTime {set; get;}

		//Components
		MicroActionLogic microLogic;

		//Variables
		Quaternion originalCameraRotation;

		void OnEnable(){
			StartGame();
		}

		
		IEnumerator WaitForSoundSystem()
		{
			// The ambient sound starts one frame later, not during enable.
			yield return new WaitForEndOfFrame();
			SoundService.Play("Access_Ambient");	
		}
		
		void StartGame(){
			// The rotation is saved before being zeroed so that DelayedEndGame can restore it.
			originalCameraRotation = Camera.main.transform.rotation;
			Camera.main.transform.rotation = Quaternion.identity;
			
			StartCoroutine(WaitForSoundSystem());
			//Cache MAL
			if(null == microLogic) microLogic = GetComponent<MicroActionLogic>();

			microLogic.SetUp();
			microLogic.QuitInputButton += EndGame;
			microLogic.ActionSuccess = false;

			shouldCountTime = microLogic.ActionOnTime = true;
			timeLimitText.color = Color.white;

			timeEllapsed = 0;
			// Each alert level takes 3 s off 20, so alert level 2 gives 14 s.
			hackTimeLimit = 20 - microLogic.AlertLevel*3;
		}

		void EndGame(){
			SoundService.FadeStop("Access_Ambient", OnEventCooldown);
			Invoke("DelayedEndGame", OnEventCooldown);
		}
		void DelayedEndGame(){
			Camera.main.transform.rotation = originalCameraRotation;
			microLogic.CleanUp();
		}
		public void OnSuccess(){
			checkMark.enabled = true;
			timeLimitText.enabled = true;
			microLogic.ActionSuccess = true;
			EndGame();
		}
	}
}
