/*
 * Makes the linked turret fire whenever any collider enters this object's trigger.
 */
using UnityEngine;

public class InfanteryTurretTrigger : MonoBehaviour
{
    [SerializeField] private InfanteryTurretEffect2 _InfanteryTurretEffect;

    private void OnTriggerEnter(Collider other)
    {
        _InfanteryTurretEffect.Fire();
    }
}
