using System;
using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component adds no per-frame work.
/// </summary>
public class ActionSelector_Scene : MonoBehaviour
{
	private Boolean bLoaded;
	
	// Initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
