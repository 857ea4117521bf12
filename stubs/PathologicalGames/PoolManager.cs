// Stand-in for the PoolManager package (namespace PathologicalGames), a small working replacement:
// pools register by name, spawning reuses a despawned instance of the same prefab before it makes a
// copy, and instances are told OnSpawned and OnDespawned with their pool.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames {
    public static class PoolManager {
        public static readonly PoolRegistry Pools = new PoolRegistry();
    }

    public class PoolRegistry {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, Action<SpawnPool>> on_created = new Dictionary<string, Action<SpawnPool>>();

        public SpawnPool this[string poolName] => pools[poolName];

        /// <summary>
        /// The delegate runs once, when a pool of that name is created.
        /// </summary>
        public void AddOnCreatedDelegate(string poolName, Action<SpawnPool> created) =>
            on_created[poolName] = on_created.GetValueOrDefault(poolName) + created;

        internal void Add(SpawnPool pool) {
            pools[pool.poolName] = pool;
            if (on_created.Remove(pool.poolName, out var created)) created(pool);
        }
    }

    /// <summary>
    /// Holds its instances as children of its own object.
    /// </summary>
    public class SpawnPool : MonoBehaviour {
        public string poolName;
        readonly List<(GameObject instance, GameObject prefab)> instances = new List<(GameObject, GameObject)>();

        void Awake() => PoolManager.Pools.Add(this);

        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform, prefab.transform.position, prefab.transform.rotation);

        public T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component {
            var instance = instances.FirstOrDefault(i => i.prefab == prefab.gameObject && !i.instance.activeSelf).instance;
            if (instance == null) {
                instance = Instantiate(prefab.gameObject);
                instance.transform.parent = transform;
                instances.Add((instance, prefab.gameObject));
            }
            instance.transform.position = position;
            instance.transform.rotation = rotation;
            instance.SetActive(true);
            instance.Send("OnSpawned", this);
            return instance.GetComponent<T>();
        }

        public void Despawn(Transform instance) {
            instance.gameObject.Send("OnDespawned", this);
            instance.gameObject.SetActive(false);
        }

        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnAfter(instance, seconds));

        IEnumerator DespawnAfter(Transform instance, float seconds) {
            yield return new WaitForSeconds(seconds);
            Despawn(instance);
        }
    }
}
