/*
 * Polls the cloud service for email verification, retrying 3 seconds after each negative answer,
 * and loads consoleconnect once verified.
 */
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

public class Verify_Scene : MonoBehaviour
{
	private float timer = 0;
	private float delay = 3;

	void Start ()
	{
		check ();
	}

	void Update ()
	{
		if (timer > 0 && Time.realtimeSinceStartup - timer > delay) {
			check ();
		}
	}

	private void check(){
		// Zeroed before the request so Update does not call check again while waiting.
		timer = 0;
		CloudService.IsEmailVerified((bool r) => {
			if(r){
				SceneService.LoadScene("consoleconnect");
			}else{
				timer = Time.realtimeSinceStartup;
			}
		});
	}
}
