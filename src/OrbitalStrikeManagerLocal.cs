/*
 * Runs an orbital barrage over pairs of whole and destroyed objects. Strike first resets the
 * scene, then starts a coroutine if no barrage is running. The coroutine spawns pooled strikes at
 * random offsets every ShotTimer seconds, and at doubling shot thresholds it swaps the next whole
 * object for its destroyed version. ResetScene clears the smoke, and between barrages it also
 * restores the scenery and the threshold. CanFire is the lock shared by Strike, ResetScene and the
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OrbitalStrikeManagerLocal : MonoBehaviour
{
	public bool DontDestroyOnLoad;

	public bool CanFire = true;

	public bool DebugFire;
	public Transform Target;
	public float DeltaX = 25;
	public float DeltaZ = 25;
	public int Shots = 10;
	public float ShotTimer = 0.1f;

	public float DestroyTime = 1;
	private int DebrisDelay = 3;

	[SerializeField]
	private GameObject _OrbitalStrikePrefab;

	[SerializeField]
	private GameObject _SmokeEffectPrefab;
	
	[SerializeField]
	private GameObject DestroyedObjectHolder;

	[SerializeField]
	private GameObject WholeObjectHolder;

	[SerializeField]
	private List<GameObject> _DebrisPrefabList;

	private List<GameObject> _SmokeEffectList;
	
	public bool IsDone;

	private int shotCount = 0;
	private float timer;

	public int ObjectDestoyCount = 0;
	private int baseDestroyCount = -1;


	////////////////POOL/////////////////
	public int poolIntCount=7;  //How many items to instatiate
	private GameObjectPoolList pool;
	////////////////POOL/////////////////
	void OnDestroy()
	{
		StopCoroutine(_FireOrbital());
	}
	// Use this for initialization
	void Start () 
	{
		_SmokeEffectList = new List<GameObject>();


		////////////////POOL/////////////////
		pool = GetComponent<GameObjectPoolList>();
		// The pool must hold the strike prefab before the coroutine calls Spawn with it.
		pool.CreatePool (_OrbitalStrikePrefab, poolIntCount);
		////////////////POOL/////////////////
	}

	void Update()
	{
		if (DebugFire)
		{
			DebugFire = false;
			Strike();
		}
	}
	
	public void Strike()
	{
		//Reset objects State
		ResetScene();
		
		//Fire Orbitals
		if(CanFire)
		{
			CanFire = false;
			StartCoroutine(_FireOrbital ());
		}

	}
	
	public void CreateDebrisAndSmoke(Vector3 _position)
	{
		DebrisDelay--;

		// The counter starts at 3 and is set back to 3, so debris appears on every third call.
		if(DebrisDelay <= 0)
		{
			// Random.Range with ints excludes the upper bound, so indices 0 to 2 are used and the
			// list needs at least three prefabs.
			CreateDebri(Random.Range(0, 3), _position);
			DebrisDelay = 3;
		}

		//If to far for the ground do not instantiate smoke
		if(_position.y > 3)
		{
			return;
		}
		GameObject effect = Instantiate (_SmokeEffectPrefab, _position, Quaternion.identity, transform);
		_SmokeEffectList.Add(effect);
	}
	
	public void CreateDebri(int _index, Vector3 _position)
	{
		GameObject obj = Instantiate(_DebrisPrefabList[_index], _position + new Vector3(0, 1, 0), Quaternion.identity);
		Destroy (obj, 3f);
		Rigidbody rb = obj.GetComponent<Rigidbody>();

		rb.AddForce(new Vector3(Random.Range(-20, 20), Random.Range(40,80), Random.Range(-20, 20)));
		rb.AddTorque (new Vector3(20,20,20));
	}
	
	public void ResetScene()
	{
		if(DestroyedObjectHolder == null)
		{
			DestroyedObjectHolder = GameObject.FindGameObjectWithTag("StrikeDestroyed");
			WholeObjectHolder = GameObject.FindGameObjectWithTag("WholeObjects");
			// Integer division: with Shots 10 and two destroyed children, this gives 10/2/2 = 2,
			// the first shot count that destroys an object. Children of the two holders are paired
			// by index.
			ObjectDestoyCount = Shots/2/DestroyedObjectHolder.transform.childCount;
		}

		if(baseDestroyCount < 0)
		{
			// The first threshold is kept so that each reset can undo the doubling done during a
			// barrage.
			baseDestroyCount = ObjectDestoyCount;
		}

		// Scenery and threshold are only restored when no barrage is running.
		if(CanFire && DestroyedObjectHolder != null)
		{
			for (int i = 0; i < DestroyedObjectHolder.transform.childCount; i++)
			{
				DestroyedObjectHolder.transform.GetChild(i).gameObject.SetActive(false);
				WholeObjectHolder.transform.GetChild(i).gameObject.SetActive(true);
			}
			ObjectDestoyCount = baseDestroyCount;
		}
		
		for (int i = 0; i < _SmokeEffectList.Count; i++)
		{
			if(_SmokeEffectList[i] != null) 
			{
				Destroy (_SmokeEffectList[i]);
			}
		}

		_SmokeEffectList.Clear();
	}

	IEnumerator _FireOrbital()
	{
		// The loop ends once shotCount exceeds Shots, so Shots 10 spawns 11 strikes.
		while(shotCount <= Shots)
		{
			if(shotCount == ObjectDestoyCount && DestroyedObjectHolder != null) 
			{
				for (int i = 0; i < DestroyedObjectHolder.transform.childCount; i++)
				{
					if(!DestroyedObjectHolder.transform.GetChild(i).gameObject.activeSelf)
					{
						DestroyedObjectHolder.transform.GetChild(i).gameObject.SetActive(true);
						WholeObjectHolder.transform.GetChild(i).gameObject.SetActive(false);
						// Doubling moves the threshold from 2 to 4 to 8. Once no inactive
						// destroyed child is left, it stops changing.
						ObjectDestoyCount += ObjectDestoyCount;
						break;
					}
				}
			}
			
			//Fire orbital
			timer += Time.deltaTime;
			
			if(timer >= ShotTimer)
			{
				shotCount ++;
				// Resetting to zero drops any excess time, so at most one strike spawns per frame.
				timer = 0;
				Vector3 newTargetPosition = new Vector3(Random.Range(-DeltaX, DeltaX), 0, Random.Range(-DeltaZ, DeltaZ));
				
				//Pool Object
				GameObject orbital = pool.Spawn(_OrbitalStrikePrefab, transform.position + newTargetPosition, _OrbitalStrikePrefab.transform.rotation);

				// Aiming at the target plus the same offset keeps every strike parallel to the
				// line from the manager to the target.
				orbital.transform.LookAt(Target.position + newTargetPosition);
			}	
			
			yield return null;
		}

		shotCount = 0;
		CanFire = true;
		IsDone = true;
	}
}
