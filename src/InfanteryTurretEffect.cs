/*
 * Plays a turret's destruction and firing effects. Update polls the Animator's "Destroy" bool and
 * plays the explosion sound and four particle systems once for each change from false to true.
 * FireLeft and FireRight are public entry points that spawn the plasma prefab at a cannon and play
 * the blaster sound and two muzzle systems. Start caches the Animator and AudioSource from this
 * same object, so both must be present before Update or either fire method runs.
 */
using UnityEngine;

public class InfanteryTurretEffect : MonoBehaviour
{
    [SerializeField] private GameObject _PlasmaPrefab;
    [SerializeField] private Transform _CannonLeft;
    [SerializeField] private Transform _CannonRight;
    [SerializeField] private ParticleSystem _ParticleSystem_1;
    [SerializeField] private ParticleSystem _ParticleSystem_2;
    [SerializeField] private ParticleSystem _ParticleSystem_3;
    [SerializeField] private ParticleSystem _ParticleSystem_4;
    [SerializeField] private ParticleSystem _ParticleSystem_L_Muzzle_1;
    [SerializeField] private ParticleSystem _ParticleSystem_L_Muzzle_2;
    [SerializeField] private ParticleSystem _ParticleSystem_R_Muzzle_1;
    [SerializeField] private ParticleSystem _ParticleSystem_R_Muzzle_2;
    [SerializeField] private AudioSource _AudioSourceExplosion;
    private Animator _Animator;
    private AudioSource _AudioSourceBlaster;
    /// <summary>
    /// Marks that the explosion has already played during the current period in which Destroy is
    /// true, so it does not replay every frame.
    /// </summary>
    private bool _DestroyFlag;

    private void Start()
    {
        _Animator = GetComponent<Animator>();
        _AudioSourceBlaster = GetComponent<AudioSource>();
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
            // Clearing the flag when Destroy goes false lets a later reset and a new destroy play
            // the explosion again.
            _DestroyFlag = false;
        }
    }

    private void PlayParticleEffect()
    {
        _AudioSourceExplosion.Play();
        _ParticleSystem_1.Play();
        _ParticleSystem_2.Play();
        _ParticleSystem_3.Play();
        _ParticleSystem_4.Play();
    }

    public void FireRight()
    {
        GameObject obj = Instantiate(_PlasmaPrefab, _CannonRight.position, _CannonRight.rotation);
        // Both cannons share this object's AudioSource, so a quick second shot restarts the
        // blaster clip.
        _AudioSourceBlaster.Play();
        _ParticleSystem_L_Muzzle_1.Play();
        _ParticleSystem_L_Muzzle_2.Play();
    }

    public void FireLeft()
    {
        GameObject obj = Instantiate(_PlasmaPrefab, _CannonLeft.position, _CannonLeft.rotation);
        _AudioSourceBlaster.Play();
        _ParticleSystem_R_Muzzle_1.Play();
        _ParticleSystem_R_Muzzle_2.Play();
    }
}
