using UnityEngine;
using System;

public class GlobalHelp_Scene : MonoBehaviour
{
	// Use this for initialization
	public GlobalButton gb;
	private void Start()
	{
		gb.show(new System.Action<bool>(r =>
		{
		}));
		// Populate depends on GlobalHelp having woken already, so a scene that calls it from Start
		// needs GlobalHelp active in the scene.
		GlobalHelp.Populate("FIRMWARE_HELP_TITLE", "FIRMWARE_HELP", "FIRMWARE_HELP2");

	}

	// Update is called once per frame
	private void Update()
	{
	}
}
