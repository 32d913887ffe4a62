/*
 * Plays the "IDRegShow" or "IDRegHide" effect on this object through BlingMaster.
 */
using UnityEngine;

public class IDRegLineup : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void show()
	{
		BlingMaster.PlayBling("IDRegShow", gameObject);
	}

	public void hide()
	{
		BlingMaster.PlayBling("IDRegHide", gameObject);
	}
}
