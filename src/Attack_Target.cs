/*
 * Drives a turret model that fires plasma on a fixed timer while CanShoot is set and it is not
 * destroyed, but only when a 20 unit ray from _Trigger hits nothing. Destroy and Stun are
 * requested through animator parameters. Update watches the Destroy bool and plays the explosion
 * once each time it turns true; Restored clears both parameters. When ModleSwap is set, Destroy
 * replaces this object with it.
 */
using System.Threading;
using UnityEngine;


public class Attack_Target : MonoBehaviour
{
    //  DEBUG
    public bool DebugDestroy;


    public GameObject ModleSwap;

    [SerializeField] private float _TurretFireRate = 1.0f;

    [SerializeField] private GameObject _PlasmaPrefab;
    [SerializeField] private Transform _Cannon;
    [SerializeField] private Transform _Trigger;

    [SerializeField] private ParticleSystem _ParticleSystem_1;
    [SerializeField] private ParticleSystem _ParticleSystem_2;
    [SerializeField] private ParticleSystem _ParticleSystem_3;
    [SerializeField] private ParticleSystem _ParticleSystem_4;
    [SerializeField] private ParticleSystem _ParticleSystem_Muzzle_1;
    [SerializeField] private ParticleSystem _ParticleSystem_Muzzle_2;

    //  Animator
    public Animator _Animator;

    //  Defender Destroy
    private bool _DestroyFlag;


    //  Turret
    private float _FireTimer;
    public bool CanShoot;
    public bool Stun;

    public int shotsNeeded = 1;

    // Use this for initialization
    void Start()
    {
        // Tries an Animator on this object, then on its children; Update reads _Animator every
        // frame.
        if (_Animator == null)
            _Animator = GetComponent<Animator>();

        if (_Animator == null)
            _Animator = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // An inspector toggle that runs Destroy once and then resets itself.
        if(DebugDestroy)
        {
            DebugDestroy = false;
            Destroy();
        }


        if (_Animator.GetBool("Destroy"))
        {
            // _DestroyFlag turns the bool into an edge: particles play on the first frame it is
            // true, and again only after it has been false.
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


        //  Turret Timer
        if (CanShoot)    if(!_DestroyFlag)
        {
            // _FireTimer starts at zero, so the first check happens on the first eligible frame,
            // then every _TurretFireRate seconds, even when the ray blocks the shot.
            _FireTimer -= Time.deltaTime;

            if (_FireTimer <= 0.0f)
            {
                _FireTimer = _TurretFireRate;

                if (TestToFire())
                    Fire();
            }
        }
    }


    void Fire()
    {
        GameObject newPlasma = GameObject.Instantiate(_PlasmaPrefab, _Cannon.position, _Cannon.rotation);
        SoundService.Play("robot_fire");

        _ParticleSystem_Muzzle_1.Play();
        _ParticleSystem_Muzzle_2.Play();
    }

    bool TestToFire()
    {
        RaycastHit hit;

        // Any collider within 20 units ahead cancels this shot.
        if (Physics.Raycast(_Trigger.transform.position, _Trigger.transform.forward, out hit, 20))
            return false;


        return true;
    }


    void PlayParticleEffect()
    {
        SoundService.Play("EXPLOSION_Distorted_05_Long_stereo");

        _ParticleSystem_1.Play();
        _ParticleSystem_2.Play();
        _ParticleSystem_3.Play();
        _ParticleSystem_4.Play();
    }


    public void Restored()
    {
        _Animator.SetBool("Stun", false);
        _Animator.SetBool("Destroy", false);
    }

    public void Destroy()
    {
        if (!Stun)
        {
            _Animator.SetBool("Destroy", true);
            _Animator.SetTrigger("Destroy");
        }
        else
        {
            _Animator.SetTrigger("Stun");
        }

        // The model swap happens for both stun and destroy requests.
        if (ModleSwap != null)
        {
            ModleSwap.SetActive(true);
            gameObject.SetActive(false);
        }
    }

}
