using UnityEngine;

/// <summary>
/// Empty scene behaviour.
/// </summary>
public class DirectlyConnected_Scene : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
