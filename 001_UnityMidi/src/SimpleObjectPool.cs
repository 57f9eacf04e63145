/*
 * Reuses instances of one prefab. GetObject pops a parked instance, or creates one tagged with a
 * PooledObject that points at this pool. ReturnObject parks only objects carrying that tag for
 * this same pool, deactivating them under the pool's transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleObjectPool : MonoBehaviour
{
    public GameObject prefab;

    Stack<GameObject> inactiveInstances = new Stack<GameObject>();

    public GameObject GetObject()
    {
        GameObject spawnedGameObject;

        if(inactiveInstances.Count > 0)
        {
            spawnedGameObject = inactiveInstances.Pop();
        }
        else
        {
            spawnedGameObject = GameObject.Instantiate(prefab);

            PooledObject pooledObject = spawnedGameObject.AddComponent<PooledObject>();
            pooledObject.pool = this;
        }

        // Detaching clears the pool parent that ReturnObject set and places the object at the
        // scene root.
        spawnedGameObject.transform.SetParent(null);

		spawnedGameObject.SetActive(true);

        return spawnedGameObject;
    }

    public void ReturnObject(GameObject toReturn)
    {
        PooledObject pooledObject = toReturn.GetComponent<PooledObject>();

        // An object tagged for another pool, or not tagged at all, is destroyed instead of pushed,
        // so the stack only ever holds this pool's instances.
        if(pooledObject != null && pooledObject.pool == this)
        {
            toReturn.transform.SetParent(transform);

            toReturn.SetActive(false);

            inactiveInstances.Push(toReturn);
        }
        else
        {
            Debug.LogWarning(toReturn.name + " was returned to a pool it wasn't spawned from! Destroying.");
            Destroy(toReturn);
        }
    }
}


public class PooledObject : MonoBehaviour
{
    public SimpleObjectPool pool;
}
