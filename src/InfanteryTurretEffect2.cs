/*
 * Turret variant that plays its explosion once per Destroy change through SoundService and fires
 * on a timer. Every _TurretFireRate seconds it casts a 20-unit ray along _Trigger's forward
 * direction and fires only when the ray hits nothing. Auto-fire runs whatever the Destroy state
 * is. Fire is public so that InfanteryTurretTrigger can also call it when something enters its
 * trigger.
 */
using UnityEngine;

public class InfanteryTurretEffect2 : MonoBehaviour
{
    [SerializeField] private GameObject _PlasmaPrefab;
    [SerializeField] private Transform _Cannon;
    [SerializeField] private Transform _Trigger;
    [SerializeField] private ParticleSystem _ParticleSystem_1;
    [SerializeField] private ParticleSystem _ParticleSystem_2;
    [SerializeField] private ParticleSystem _ParticleSystem_3;
    [SerializeField] private ParticleSystem _ParticleSystem_4;
    [SerializeField] private ParticleSystem _ParticleSystem_Muzzle_1;
    [SerializeField] private ParticleSystem _ParticleSystem_Muzzle_2;
    private Animator _Animator;
    private bool _DestroyFlag;
    /// <summary>
    /// Starts at 0, so the first ray test happens on the first frame.
    /// </summary>
    private float _FireTimer;
    [SerializeField] private float _TurretFireRate=1f;

    private void Start()
    {
        _Animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (_Animator.GetBool("Destroy"))
        {
            if (!_DestroyFlag)
            {
                _DestroyFlag = true;
                PlayParticleEffect();
            }

        }
        else
        {
            _DestroyFlag = false;
        }

        _FireTimer -= Time.deltaTime;
        if (_FireTimer <= 0)
        {
            // The timer reloads whether or not the turret fires; with a rate of 1 the ray test
            // runs about once a second.
            _FireTimer = _TurretFireRate;
            if (TestToFire())
            {
                Fire();
            }
        }
    }

    private bool TestToFire()
    {
        RaycastHit hit;
        // Any collider within 20 units along the ray blocks the shot; the hit details are not
        // read.
        if (Physics.Raycast(_Trigger.transform.position, _Trigger.transform.forward, out hit,20))
        {
            return false;
        }

        return true;
    }

    private void PlayParticleEffect()
    {
        SoundService.Play("EXPLOSION_Distorted_05_Long_stereo");
        _ParticleSystem_1.Play();
        _ParticleSystem_2.Play();
        _ParticleSystem_3.Play();
        _ParticleSystem_4.Play();
    }

    public void Fire()
    {
        GameObject obj = Instantiate(_PlasmaPrefab, _Cannon.position, _Cannon.rotation);
        _ParticleSystem_Muzzle_1.Play();
        _ParticleSystem_Muzzle_2.Play();
    }
}
