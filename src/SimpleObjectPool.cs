using System.Collections.Generic;
using UnityEngine;

public class SimpleObjectPool : MonoBehaviour
{
    public GameObject prefab;

    // The stack of currently inactive instances
    private Stack<GameObject> inactiveInstances = new Stack<GameObject>();

    public GameObject GetObject()
    {
        GameObject spawnedGameObject;

        // If there are any inactive instances available, pop and return that
        if (inactiveInstances.Count > 0)
        {
            spawnedGameObject = inactiveInstances.Pop();
        }
        else // Otherwise, create a new instance
        {
            spawnedGameObject = Instantiate(prefab);

            PooledObject o_pooled = spawnedGameObject.AddComponent<PooledObject>();
            o_pooled.pool = this;
        }

        // Before returning the instance, make sure it's active and isn't parented anywhere
        spawnedGameObject.transform.SetParent(null);
        spawnedGameObject.SetActive(true);

        return spawnedGameObject;
    }

    public void ReturnObject(GameObject toReturn)
    {
        PooledObject t_pooled = toReturn.GetComponent<PooledObject>();

        if (t_pooled != null && t_pooled.pool == this)
        {
            // Reparent the instance to the object pool object, so that it's not floating in the world
            toReturn.transform.SetParent(transform);

            // Then disable it
            toReturn.SetActive(false);

            inactiveInstances.Push(toReturn);
        }
        else
        {
            Debug.LogWarning(toReturn.name + " was returned to a pool it wasn't spawned from! Destroying.");
            // If it wasn't spawned by this pool, destroy it
            DestroyImmediate(toReturn);
        }
    }
}
