/*
 * Drives a scripted camera move. The Up arrow starts a walk forward along z until z reaches 8. A
 * countdown of WaitForAttackTime seconds then fires the strike manager once and freezes input
 * until Escape resets the position, the timer and the scene.
 */
using UnityEngine;

public class CameraTravelingAd : MonoBehaviour 
{
	public float WalkingSpeed;
	public bool	Walking = false;

	[SerializeField]
	private OrbitalStrikeManagerLocal _OrbitalStrikeManagerLocal;

	[SerializeField]
	private Camera _Camera;

	private Vector3 _StartPosition;

	private float _Timer;
	
	public float WaitForAttackTime = 2;

	private bool _Attacking;

	// Use this for initialization
	void Start () 
	{
		_StartPosition = transform.position;
		_Timer = WaitForAttackTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While attacking, only Escape is read, so the walk and clear-flag keys are ignored.
		if(_Attacking)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				ResetScene();
			}
			return;
		}

		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			Walking = true;
		}

		if(Input.GetKeyDown(KeyCode.F5))
		{
			_Camera.clearFlags = CameraClearFlags.Skybox;
		}

		if(Input.GetKeyDown(KeyCode.F6))
		{
			_Camera.clearFlags = CameraClearFlags.Depth;
		}

		if(Walking)
		{
			if(transform.position.z < 8f)
			{
				// A step can overshoot 8 slightly, and the next frame then moves on to the
				// countdown branch.
				transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z + Time.deltaTime * WalkingSpeed);	
			}
			else
			{
				_Timer -= Time.deltaTime;
				if(_Timer < 0)
				{
					_OrbitalStrikeManagerLocal.Strike();
					_Attacking = true;
				}
			}
		}
	}

	private void ResetScene()
	{
		transform.position = _StartPosition;
		// Resetting puts the wait back to 2 seconds, replacing any inspector value.
		WaitForAttackTime = 2;
		Walking = false;
		_Attacking = false;
		_Timer = WaitForAttackTime;
		_OrbitalStrikeManagerLocal.ResetScene();
	}
}
