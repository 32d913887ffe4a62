using UnityEngine;

public class OrbitalStrike : MonoBehaviour 
{
	#region Public Class Members

	/// <summary>
	/// A negative speed moves against forward: -10 gives 10 units per second backwards.
	/// </summary>
	public float mSpeed = -10.0f;

	#endregion

	#region Private Class Members
	[SerializeField] private string ShotSoundEffectName;
	[SerializeField] private string BoomSoundEffectName;

	[SerializeField] private GameObject LaserQuad1;										///< Первый квад луча
	[SerializeField] private GameObject LaserQuad2;										///< Второй квад луча
	[SerializeField] private GameObject LaserQuad3;										///< Третий квад луча
	[SerializeField] private GameObject LaserQuad4;										///< Четвертый квад луча

	[SerializeField] private ParticleSystem ExplosionPrefabEffect1;						///< Префаб взрыва
	[SerializeField] private ParticleSystem ExplosionPrefabEffect2;						///< Префаб взрыва
	[SerializeField] private ParticleSystem ExplosionPrefabEffect3;						///< Префаб взрыва
	[SerializeField] private ParticleSystem ExplosionPrefabEffect4;						///< Префаб взрыва

	private float _LifeSpan = 3.0f;														///< Время жизни
	private bool _Moving = true;														///< Статус
	private bool _Started;
	#endregion

	/// <summary>
	/// Оход для иниализации состояний квадов
	/// </summary>
	private void OnEnable()
	{
		// Resets state so a deactivated object can be re-enabled and fire again.
		_LifeSpan = 3.0f; 		
		_Moving = true;

		LaserQuad1.SetActive(true);
		LaserQuad2.SetActive(true);
		LaserQuad3.SetActive(true);
		LaserQuad4.SetActive(true);
		if (_Started) SoundService.Play(ShotSoundEffectName);
	}

	// Use this for initialization
	private void Start () 
	{
		// The first shot's sound is played here, with the clip name; later enables play it in
		// OnEnable.
		this.ShotSoundEffectName = GetComponent<AudioSource>().clip.name;
		SoundService.Add(GetComponent<AudioSource>());
		SoundService.Play(ShotSoundEffectName);
		_Started = true;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// The countdown continues after impact, so the object always deactivates about 3 seconds
		// after each enable.
		if(_LifeSpan >0)_LifeSpan-=Time.deltaTime;
		else this.gameObject.SetActive(false);



		if(_Moving)
			this.transform.position = this.transform.position + this.transform.forward*Time.deltaTime*mSpeed;
	}

	/// <summary>
	/// При столкновении
	/// </summary>
	/// <param name="_other">ссылка на цель</param>
	void OnTriggerEnter( Collider _other )
	{
		// Stops movement only; the explosions stay with this object until the lifespan ends.
		_Moving = false;

		LaserQuad1.SetActive(false);
		LaserQuad2.SetActive(false);
		LaserQuad3.SetActive(false);
		LaserQuad4.SetActive(false);

		// Explosions are pinned at height 3; the other three copy effect 1's x and z after this
		// line sets them.
		ExplosionPrefabEffect1.transform.position = new Vector3(ExplosionPrefabEffect1.transform.position.x,3,
			ExplosionPrefabEffect1.transform.position.z);
		ExplosionPrefabEffect1.Play();

		ExplosionPrefabEffect2.transform.position = new Vector3(ExplosionPrefabEffect1.transform.position.x,3,
			ExplosionPrefabEffect1.transform.position.z);
		ExplosionPrefabEffect2.Play();

		ExplosionPrefabEffect3.transform.position = new Vector3(ExplosionPrefabEffect1.transform.position.x,3,
			ExplosionPrefabEffect1.transform.position.z);
		ExplosionPrefabEffect3.Play();

		ExplosionPrefabEffect4.transform.position = new Vector3(ExplosionPrefabEffect1.transform.position.x,3,
			ExplosionPrefabEffect1.transform.position.z);
		ExplosionPrefabEffect4.Play();

		if (!string.IsNullOrEmpty(BoomSoundEffectName))
		{
			Debug.Log(BoomSoundEffectName);
			SoundService.Play(BoomSoundEffectName);
		}
		
	}
}
