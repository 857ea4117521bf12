/*
 * Every spawnInterval seconds, spawns the AudioSource prefab from the SpawnPool on this same
 * GameObject at its position, giving each copy a random pitch from 0.7 to 1.4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour {

	public AudioSource prefab;
	public float spawnInterval = 2f;

	SpawnPool pool;

	void Start() {
		// The pool has to be fetched before the coroutine starts, because Spawner uses it on its
		// first pass.
		this.pool = GetComponent<SpawnPool>();
		StartCoroutine( Spawner() );
	}


	IEnumerator Spawner() {
		while( true ) {
			AudioSource audioSource = pool.Spawn(prefab, transform.position, transform.rotation);
			audioSource.pitch = Random.Range(0.7f, 1.4f);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
