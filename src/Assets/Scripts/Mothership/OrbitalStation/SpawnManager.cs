using UnityEngine;
using System.Collections.Generic;

// The SpawnManager is a singleton that creates new instances of pooled GameObjects.
// It has two main responsibilities:

// 1. Initialize all of the pools. It loops through all of the prototypes and creates
// an ObjectPool for each one.

// 2. Expose spawning. Objects that need a pooled instance do not call the pool directly
// but call the static Spawn method with the name of the prototype they want to create.
public class SpawnManager : MonoBehaviour
{
    protected static SpawnManager instance;

    public GameObject[] Prototypes;

    /// <summary>
    /// Keyed by prototype name, so two prototypes with the same name make Add throw in Awake.
    /// </summary>
    protected Dictionary<string, ObjectPool> Pools;
	
    public static SpawnManager Instance
    {
        get
        {
            // Found lazily in the scene; stays null if no SpawnManager exists.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SpawnManager)) as SpawnManager;
            }

            return instance;
        }
    }

    void OnEnable()
    {
    }

    void Awake()
	{
        // Create Object Pools
        this.Pools = new Dictionary<string, ObjectPool>(this.Prototypes.Length); // Allocate a dictionary with the number we need

        // Loop through all the prototypes that have been identified creating the object pool for each one
        for (int i = 0; i < this.Prototypes.Length; i++)
        {
            // Each pool is a separate component on this GameObject.
            ObjectPool pool = this.gameObject.AddComponent<ObjectPool>();

            // Initialize the object pool with the prototype
            pool.InitPrototype(this.Prototypes[i]);

            this.Pools.Add(this.Prototypes[i].name, pool);
        }
    }

    public static IPoolable Spawn(string item, Vector3 position)
    {
        return Spawn(item, position, Quaternion.identity);
    }

    public static IPoolable Spawn(string item, Vector3 position, Quaternion rotation)
    {
        // An unknown name is logged, and the indexer below then throws KeyNotFoundException.
        if (!Instance.Pools.ContainsKey(item))
            Debug.LogError("Can't spawn item " + item);

        ObjectPool pool = Instance.Pools[item];

        return pool.Spawn(position, rotation);
    }
}
