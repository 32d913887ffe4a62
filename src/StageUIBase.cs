using UnityEngine;

/// <summary>
/// Empty MonoBehaviour.
/// </summary>
public class StageUIBase : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
