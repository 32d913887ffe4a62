/*
 * Keeps a list of instances for each prefab and hands out the first inactive one, adding a new
 * instance when every existing one is active. Callers release an instance by deactivating it.
 * CreatePool must run for a prefab before Spawn, which otherwise returns null. Both Spawn
 * overloads use the same search and growth path and differ only in how they set orientation.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPoolList : MonoBehaviour
{
    /// <summary>
    /// Keyed by the prefab's instance ID, so each prefab asset gets its own list.
    /// </summary>
    Dictionary<int, List<GameObject>> poolDictionary = new Dictionary<int, List<GameObject>>();

    public void CreatePool(GameObject _prefab, int _poolSize)
    {
        int poolKey = _prefab.GetInstanceID();

        // A second call for the same prefab is ignored, so the size from the first call stays.
        if (!poolDictionary.ContainsKey(poolKey))
        {
            poolDictionary.Add(poolKey, new List<GameObject>(_poolSize));
            GameObject pool = new GameObject(_prefab.name + " pool");
            pool.transform.parent = transform;

            for (int i = 0; i < _poolSize; i++)
            {
                GameObject item = Instantiate(_prefab);
                poolDictionary[poolKey].Add(item);

                item.transform.SetParent(pool.transform);
                item.SetActive(false);

            }

        }
    }

    public GameObject Spawn(GameObject prefab, Vector3 _position, Vector3 _direction)
    {
        int poolKey = prefab.GetInstanceID();

        if (poolDictionary.ContainsKey(poolKey))
        {
            // The scan stops at the first instance that is inactive in the hierarchy.
            for (int I = 0; I < poolDictionary[poolKey].Count; I++)
            {
                if (!poolDictionary[poolKey][I].activeInHierarchy )
                {
                    GameObject toSpawn = poolDictionary[poolKey][I];

                    // Moving the chosen item to the end keeps recently spawned items at the back.
                    // For example, [A active, B inactive, C] spawns B and becomes [A, C, B].
                    poolDictionary[poolKey].Remove(toSpawn);
                    poolDictionary[poolKey].Add(toSpawn);

                    toSpawn.SetActive(true);
                    toSpawn.transform.position = _position;
                    toSpawn.transform.forward = _direction;
                    return toSpawn;
                }

            }

            // Reached only when every instance is active. The new instance stays in the list, so
            // the pool grows by one each time this happens.
            GameObject newObj = Instantiate(prefab);
            poolDictionary[poolKey].Add(newObj);

            // Index 0 is an earlier instance whose parent is the holder created in CreatePool.
            // With a pool size of zero, index 0 is this new instance, which has no parent.
            newObj.transform.SetParent(poolDictionary[poolKey][0].transform.parent);
            newObj.SetActive(true);
            newObj.transform.position = _position;
            newObj.transform.forward = _direction;
            return newObj;
        }

        return null;
    }

    public GameObject Spawn(GameObject prefab, Vector3 _position, Quaternion _rotation)
    {
        int poolKey = prefab.GetInstanceID();

        if (poolDictionary.ContainsKey(poolKey))
        {
            for (int I = 0; I < poolDictionary[poolKey].Count; I++)
            {
                if (!poolDictionary[poolKey][I].activeInHierarchy)
                {
                    GameObject toSpawn = poolDictionary[poolKey][I];

                    poolDictionary[poolKey].Remove(toSpawn);
                    poolDictionary[poolKey].Add(toSpawn);

                    toSpawn.SetActive(true);
                    toSpawn.transform.position = _position;
                    // Unlike the other overload, this sets the full rotation instead of only the
                    // forward axis.
                    toSpawn.transform.rotation = _rotation;
                    return toSpawn;
                }

            }

            GameObject newObj = Instantiate(prefab);
            poolDictionary[poolKey].Add(newObj);

            newObj.transform.SetParent(poolDictionary[poolKey][0].transform.parent);
            newObj.SetActive(true);
            newObj.transform.position = _position;
            newObj.transform.rotation = _rotation;
            return newObj;
        }

        return null;
    }
}
