/*
 * Object pool keyed by SO_PoolableObject assets. The static instance set in Awake backs every
 * static call, so those only work once the component has woken. Each asset's MyPoolIndex points at
 * its PoolObjectInfo, and -1 means it is not yet registered; an inactive pooled object counts as
 * free, and handing one out activates it. OnDestroy sets every registered asset back to -1 so a
 * later pool registers them anew.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalleRia { 
public class PoolingService : MonoBehaviour
{
	public static PoolingService instance;
	List<PoolObjectInfo> poolObjectInfos;
	/// <summary>
	/// One asset's list of instances; Name holds the prefab name hash from SetName.
	/// </summary>
	private class PoolObjectInfo 
	{
		public int Name;
		public int Index;
		public SO_PoolableObject OBJ;
		public List<GameObject> PoolObjects;
		public PoolObjectInfo (int _Name, int _Index, SO_PoolableObject _OBJ)
		{
			OBJ = _OBJ;
			Name = _Name;
			Index = _Index;
			PoolObjects = new List<GameObject> ();
		}
		
		public void AddToList (int count)
		{
			for (int i = 0; i < count; i++)
			{
				int _PoolIndex = PoolObjects.Count;
				PoolObjects.Add (GameObject.Instantiate (OBJ.Prefab));
				// Every pooled prefab needs an ICorePoolable component, or GetComponent returns
				// null and this call throws.
				PoolObjects[_PoolIndex].GetComponent<ICorePoolable> ().PoolObjectSetup ();
				PoolObjects[_PoolIndex].SetActive (false);
			}
		}
	}

	private void Awake ()
	{
		poolObjectInfos = new List<PoolObjectInfo> ();
		instance = this;
	}

	void OnDestroy ()
	{
		if (poolObjectInfos.Count > 0)
		{
			for (int i = 0; i < poolObjectInfos.Count; i++)
			{
				poolObjectInfos[i].OBJ.Reset ();
			}
		}
	}

	public static void InstantiateObjects (SO_PoolableObject poolableObject, int Count)
	{
		instance.instantiateObjects (poolableObject, Count);
	}

	void instantiateObjects (SO_PoolableObject poolableObject, int Count)
	{
		if (poolableObject.MyPoolIndex == -1)
		{
			poolableObject.SetName ();
			poolableObject.MyPoolIndex = poolObjectInfos.Count;
			poolObjectInfos.Add (new PoolObjectInfo (poolableObject.MyName, poolableObject.MyPoolIndex, poolableObject));
			poolObjectInfos[poolableObject.MyPoolIndex].AddToList (Count);
		}
		else
		{
			Debug.Log (poolableObject.Prefab.name + " is Already Instantiated Use Get Object Insted");
		}
	}

	public static GameObject GetPooledObject (SO_PoolableObject RequestedObject)
	{
		return instance.getPooledObject (RequestedObject);
	}

	GameObject getPooledObject (SO_PoolableObject RequestedObject)
	{
		// First use of an asset registers it with one object.
		if (RequestedObject.MyPoolIndex == -1)
		{
			InstantiateObjects(RequestedObject, 1);
		}

		// Linear scan for the first inactive object; when all are in use the pool grows by one.
		for (int i = 0; i < poolObjectInfos[RequestedObject.MyPoolIndex].PoolObjects.Count; i++)
		{
			if (!poolObjectInfos[RequestedObject.MyPoolIndex].PoolObjects[i].activeSelf)
			{
				poolObjectInfos[RequestedObject.MyPoolIndex].PoolObjects[i].SetActive (true);
				return poolObjectInfos[RequestedObject.MyPoolIndex].PoolObjects[i];
			}
		}
		Debug.LogWarning ("ADDING TO " + RequestedObject.Prefab.name + "'S OBJECT POOL!!");
		// AddToList leaves the new object inactive, so it is activated here before it is returned.
		poolObjectInfos[RequestedObject.MyPoolIndex].AddToList (1);
		GameObject _NewObject = poolObjectInfos[RequestedObject.MyPoolIndex].PoolObjects[poolObjectInfos[RequestedObject.MyPoolIndex].PoolObjects.Count - 1];
		_NewObject.SetActive (true);
		return _NewObject;

	}

	public static GameObject[] GetPooledObjects (SO_PoolableObject RequestedObject, int Amount)
	{
		return instance.getPooledObjects (RequestedObject, Amount);
	}

	GameObject[] getPooledObjects (SO_PoolableObject RequestedObject, int Amount)
	{
		GameObject[] _Pool = new GameObject[Amount];
		// Each object is active once returned, so later iterations cannot pick it again; an asset
		// with 2 free objects asked for 3 grows by one.
		for (int i = 0; i < Amount; i++)
		{
			_Pool[i] = GetPooledObject (RequestedObject);
		}
		return _Pool;
	}

}
}
