/*
 * Starts the theme and clears the navigation state; logo_done loads the language scene if none is
 * set up, otherwise fades the theme and loads connectivity.
 */
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

public class StarWars_Scene : MonoBehaviour
{ 
	public ConnectivityNavigationState navigationState;
	public float volume = 0.4f;
	void Start ()
	{
		SoundService.Play ("SWTheme", volume);
		navigationState.clear();
	}

	void Update () {

	}

	public void logo_done(){
		if(LocalService.hasLangSetup()){
			SoundService.FadeStop("SWTheme", 2);
			SceneService.LoadScene("connectivity");
		}else{
			SceneService.LoadScene ("language");
		}
	}
}
