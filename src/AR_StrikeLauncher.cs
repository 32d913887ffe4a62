/*
 * On start, replaces the StrikeShip reference with an instance parented under StrikeShipPoint and
 * has the pooling service create FireAmount strike effects. FireAt only stores the target.
 */
using UnityEngine;

using Vuforia;
using ZalleRia;

public class AR_StrikeLauncher : MonoBehaviour
{
	public GameObject StrikeShip;
	public Transform StrikeShipPoint;
	public SO_PoolableObject StrikeEffect;
	public Transform LaunchPoint;
	public Transform Target;

	public int FireAmount = 6;

	public void Start()
	{
		StrikeShip = Instantiate(StrikeShip, StrikeShipPoint);
		PoolingService.InstantiateObjects(StrikeEffect,FireAmount);
	}

	public void FireAt(Transform newTarget)
	{
		Target = newTarget;
	}
}
