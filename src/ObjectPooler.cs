/*
 * Keeps a list of reusable GameObjects for each key, so callers can activate an idle instance
 * instead of creating a new one. Start builds each list from the parallel inspector lists, where
 * index i holds the key, prefab, parent and amount. GetPooledObject hands out the first inactive
 * entry and may grow the list. The two Move methods place and activate what it returns. An object
 * returns to the pool simply by being deactivated, and the Move methods go through the static
 * current instance that Awake publishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ObjectPooler : MonoBehaviour
{
    #region Variables

    // TECHNICAL
    [Tooltip("Contains an object of this type for a static access.")]
    [Header("Pooling Settings")]
    public static ObjectPooler current;
    [Tooltip("The key for the pooled objects in the hashtable.")]
    public List<string> pooledObjectsKeys;
    [Tooltip("The prefabs of the objects to be pooled.")]
    public List<GameObject> pooledObjectsPrefabs;
    [Tooltip("The parents where some of the objects might be.")]
    public List<Transform> pooledObjectsParents;
    /// <summary>
    /// Entry i is the total size of list i, counting the children already under parent i; as a byte
    /// it cannot exceed 255.
    /// </summary>
    [Tooltip("The prefabs of the objects to be pooled.")]
    public List<byte> pooledAmounts;
    [Tooltip("True if we want the lists to be able to grow according to the needs.")]
    public bool allowGrowth = true;
    [Header("Move Settings")]
    [Tooltip("Time it suspends between moving objects ready.")]
    public float moveObjectsAutomaticallyTime;

    // LOGIC
    public Hashtable pooledObjects;

    #endregion


    #region Unity methods

    private void Awake()
    {
        current = this;
    }


    private void Start()
    {
        // Keys and parents are read at the same indices as this list, so they must be at least as
        // long as it.
        if (pooledAmounts.Count != pooledObjectsPrefabs.Count)
        {
            Debug.Log("ERROR: Pooled objects ammounts count is different than pooled objects prefabs count.");
            return;
        }

        pooledObjects = new Hashtable();
        List<GameObject> objectList;
        GameObject newObj;
        int numOfChild = 0;
        int i, j;

        for (i = 0; i < pooledAmounts.Count; i++)
        {
            objectList = new List<GameObject>();
            numOfChild = 0;
            // Existing children count toward the amount. Amount 5 with 2 children gives those 2
            // plus 3 new inactive instances; with 6 children the loop below runs zero times and
            // all 6 are kept.
            if (pooledObjectsParents[i] != null)
            {
                numOfChild = pooledObjectsParents[i].childCount;
                for (j = 0; j < numOfChild; j++)
                {
                    objectList.Add(pooledObjectsParents[i].GetChild(j).gameObject);
                }
            }

            for (j = 0; j < pooledAmounts[i] - numOfChild; j++)
            {
                newObj = Instantiate(pooledObjectsPrefabs[i]);
                newObj.SetActive(false);
                objectList.Add(newObj);
                if (pooledObjectsParents[i] != null)
                {
                    newObj.transform.parent = pooledObjectsParents[i];
                }
            }

            // A repeated key makes Hashtable.Add throw.
            pooledObjects.Add(pooledObjectsKeys[i], objectList);
        }
    }

    #endregion


    #region Functions

    public GameObject GetPooledObject(string key)
    {
        List<GameObject> gameObjects = (List<GameObject>)pooledObjects[key];
        if (gameObjects == null)
        {
            Debug.Log("This key \"" + key + "\" does not exist in the hashtable.");
            return null;
        }

        int i, j;
        for (i = 0; i < gameObjects.Count; i++)
        {
            // The object is returned still inactive. It stays in circulation until the caller
            // activates it.
            if (!gameObjects[i].activeInHierarchy)
            {
                return gameObjects[i];
            }
        }

        // Count acts as the not-found marker for the search below.
        int positionPrefab = pooledObjectsPrefabs.Count;
        for (j = 0; j < pooledObjectsKeys.Count; j++)
        {
            if (pooledObjectsKeys[j].Equals(key))
            {
                positionPrefab = j;
                break;
            }
        }

        if (positionPrefab == pooledObjectsPrefabs.Count)
        {
            Debug.Log("Pooled object with the key requested was not found!");
            return null;
        }
        else if (allowGrowth)
        {
            // The new object joins the list, so the pool keeps this larger size afterwards.
            GameObject newObj = Instantiate(pooledObjectsPrefabs[positionPrefab]);
            newObj.SetActive(false);
            gameObjects.Add(newObj);
            if (pooledObjectsParents[positionPrefab] != null)
            {
                newObj.transform.parent = pooledObjectsParents[positionPrefab];
            }
            return newObj;
        }

        return null;
    }


    public IEnumerator MovePooledObjectAutomatically(PositionDelegate posDelegate, string key)
    {
        // Polls every 0.2 seconds until some pooler's Awake has set current.
        while (current == null)
        {
            yield return new WaitForSeconds(0.2f);
        }

        while (true)
        {
            GameObject note = current.GetPooledObject(key);
            if (note != null)
            {
                note.transform.position = posDelegate();
                note.SetActive(true);
            }
            
            // Loops until the coroutine is stopped. A round with no free object simply places
            // nothing.
            yield return new WaitForSeconds(moveObjectsAutomaticallyTime);
        }
    }


    public bool MovePooledObject(Vector3 newPosition, Quaternion newRotation, string key)
    {
        if (current == null)
        {
            return false;
        }

        GameObject note = current.GetPooledObject(key);
        // False also covers a full pool when allowGrowth is off.
        if (note == null)
        {
            return false;
        }

        note.transform.position = newPosition;
        note.transform.rotation = newRotation;
        note.SetActive(true);

        return true;
    }

    #endregion
}
