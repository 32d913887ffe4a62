/*
 * Keeps a pre-filled queue of inactive instances for each prefab, keyed by the prefab's instance
 * ID and parented under a holder object below this component. CreatePool must run for a prefab
 * before Spawn, which otherwise returns null. Spawn reuses instances in strict rotation and does
 * not check whether an instance is free.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour
{
    Dictionary<int, Queue<GameObject>> poolDictionary = new Dictionary<int, Queue<GameObject>>();

    public void CreatePool(GameObject _prefab, int _poolSize)
    {
        int poolKey = _prefab.GetInstanceID();

        if (!poolDictionary.ContainsKey(poolKey))
        {
            poolDictionary.Add(poolKey, new Queue<GameObject>());
            GameObject pool = new GameObject(_prefab.name + " pool");
            pool.transform.parent = transform;

            for (int i = 0; i < _poolSize; i++)
            {
                GameObject item = Instantiate(_prefab);
                poolDictionary[poolKey].Enqueue(item);
                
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
            // Dequeue followed by Enqueue moves the oldest item to the back, so with a pool of 20
            // the 21st spawn reuses the first instance even if it is still active. A pool created
            // with size 0 has an empty queue, so Dequeue throws.
            GameObject toSpawn = poolDictionary[poolKey].Dequeue();
            poolDictionary[poolKey].Enqueue(toSpawn);

            toSpawn.SetActive(true);
            toSpawn.transform.position = _position;
            toSpawn.transform.forward = _direction;
            return toSpawn;
        }

        return null;
    }
}
