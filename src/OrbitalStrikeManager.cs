/*
 * Spawns a burst of strike prefabs at random points in a box around this object, one every
 * ShotTimer seconds, when Strike is called or the inspector DebugFire toggle is set; CanFire keeps
 * bursts from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrbitalStrikeManager : MonoBehaviour
{
	[SerializeField] private GameObject OrbitalStrikePrefab;					///< Префаб орбитального удара
	public float DeltaX = 25f;													///< Дельта обстрела по оси Х
	public float DeltaZ = 25f;													///< Дельта обстрела по оси Z
	public bool CanFire = true;													///< Стрелять
	public int Shots = 10;														///< Кол-во выстрелов
	public float ShotTimer = 0.1f;												///< Задержка перед следующим выстрелом
	public float DestroyTime = 1.0f;
	private int shotCount = 0;													///< Кол-во выстрелов
	private float timer = 0.0f;													///< Счетчик

	public bool DebugFire = false;

	// Update is called once per frame
	void Update () 
	{
		if(DebugFire)
		{
			DebugFire = false;
			Strike();
		}
	}

	public void Strike()
    {
        if (CanFire)
        {
			CanFire = false;
			StartCoroutine(FireOrbital());
		}
    }

	private IEnumerator FireOrbital()
    {
		// The <= test spawns Shots + 1 instances: with Shots = 10, shotCount runs 0 through 10,
		// giving 11 spawns.
		while (shotCount <= Shots)
        {
			timer += Time.deltaTime;
			if (timer >= ShotTimer)
            {
				shotCount += 1;
				// Setting timer to zero drops any time past ShotTimer, so spawns are at least
				// ShotTimer apart and tied to frame length.
				timer = 0;
				Vector3 pos = new Vector3(UnityEngine.Random.Range(transform.position.x - DeltaX, transform.position.x + DeltaX), 
					transform.position.y, UnityEngine.Random.Range(transform.position.z - DeltaZ, transform.position.z + DeltaZ));
				Instantiate(OrbitalStrikePrefab, pos, Quaternion.identity);
			}
			yield return null;
        }
		shotCount = 0;
		// Re-armed before the two-second wait, so a new Strike can start before the speech line
		// plays.
		CanFire = true;
		yield return new WaitForSeconds(2);
		RobotDeviceCommand.Speak("SWS_MM_objective_success_01", false);
	}
}
