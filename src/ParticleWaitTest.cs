using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour {

    public string particlesPoolName;
    public ParticleSystem particleSystemPrefab;
    public float spawnInterval = 0.25f;


    IEnumerator Start() {
        // The pool is looked up once, before the loop, so it must exist when Start runs.
        SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
        ParticleSystem prefab = particleSystemPrefab;
        // Every spawn reuses the prefab's own position and rotation, which are read once here.
        Vector3 prefabXform = particleSystemPrefab.transform.position;
        Quaternion prefabRot = particleSystemPrefab.transform.rotation;

        while( true ) {
            yield return new WaitForSeconds(spawnInterval);

            ParticleSystem emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);
            // Polls every 3 seconds until the emitter and its child systems have finished before
            // the next test runs.
            while( emitter.IsAlive(true) ) {
                yield return new WaitForSeconds(3f);
            }

            // Test full despawn of a ParticleSystem
            ParticleSystem inst = particlesPool.Spawn(prefab, prefabXform, prefabRot);
            particlesPool.Despawn(inst.transform, 2f);

            // Pause a bit to wait for despawn and keep Respawn test from
            // spawning the above inst again.
            yield return new WaitForSeconds(2f);

            // Test Quick respawn
            particlesPool.Spawn(prefab, prefabXform, prefabRot);
        }
    }
}
