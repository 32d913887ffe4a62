using UnityEngine;
using UnityEngine.UI;

public class SimulatorBackButton : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// UI button callback that leaves for the demo scene.
	/// </summary>
	public void exitButton()
	{
		SceneService.LoadScene("demo");
	}
}
