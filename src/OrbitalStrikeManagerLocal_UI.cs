/*
 * Forwards UI fire and reset events to the strike manager's Strike and ResetScene methods.
 */
using UnityEngine;

public class OrbitalStrikeManagerLocal_UI : MonoBehaviour 
{
	[SerializeField]
	private OrbitalStrikeManagerLocal _OrbitalStrikeManagerLocal;

	public void OnFire()
	{
		_OrbitalStrikeManagerLocal.Strike();
	}

	public void OnReset()
	{
		_OrbitalStrikeManagerLocal.ResetScene();
	}
}
