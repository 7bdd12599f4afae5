/*
 * Stand-in for the PoolManager asset (PathologicalGames), which no registry serves: a small
 * working pool. PoolManager.Pools[name] is that pool, made on first use (and again once the scene
 * that held it is gone); its prefabs are blank placeholder prefabs; Spawn reuses a despawned
 * instance of the prefab before it makes a copy, and Despawn deactivates an instance and parks it
 * under the pool's transform or a given parent. Only the members the scripts call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                if (!pools.TryGetValue(poolName, out SpawnPool pool) || pool.transform == null)
                {
                    pool = new SpawnPool(poolName);
                    pools[poolName] = pool;
                }
                return pool;
            }
        }
    }

    public class PrefabsDict
    {
        readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        public Transform this[string prefabName]
        {
            get
            {
                if (!prefabs.TryGetValue(prefabName, out Transform prefab))
                {
                    // Prefabs are loaded by name from Resources under PoolPrefabs/, which here
                    // always gives a blank placeholder and never null; the real pool serves only
                    // the prefabs it was set up with.
                    prefab = Resources.Load<GameObject>("PoolPrefabs/" + prefabName).transform;
                    prefabs[prefabName] = prefab;
                }
                return prefab;
            }
        }
    }

    public class SpawnPool
    {
        readonly GameObject group;
        readonly Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>();
        readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();

        public SpawnPool(string poolName)
        {
            group = new GameObject(poolName);
            prefabs = new PrefabsDict();
        }

        public PrefabsDict prefabs { get; }

        public Transform transform
        {
            get { return group == null ? null : group.transform; }
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            return Spawn(prefabs[prefabName], parent);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform instance = Spawn(prefabs[prefabName], parent);
            instance.position = pos;
            instance.rotation = rot;
            return instance;
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab.transform, null);
        }

        Transform Spawn(Transform prefab, Transform parent)
        {
            Transform instance = null;
            if (despawned.TryGetValue(prefab, out List<Transform> parked))
            {
                parked.RemoveAll(t => t == null);
                if (parked.Count > 0)
                {
                    instance = parked[0];
                    parked.RemoveAt(0);
                }
            }
            if (instance == null)
                instance = Object.Instantiate(prefab, transform);
            instance.SetParent(parent ?? transform);
            spawned[instance] = prefab;
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, transform);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (instance == null || !spawned.TryGetValue(instance, out Transform prefab))
            {
                Debug.LogWarning("SpawnPool " + group.name + ": " + instance + " wasn't spawned from this pool.");
                return;
            }
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent);
            if (!despawned.ContainsKey(prefab))
                despawned[prefab] = new List<Transform>();
            despawned[prefab].Add(instance);
        }
    }
}
