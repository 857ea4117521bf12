/*
 * Builds endless ground from a pool. Each time the character passes next_spawn_area during play,
 * one more ground tile is spawned one tile width further on. On every fourth spawn, starting with
 * the first, a random obstacle segment is added from a stage array chosen by the spawn count.
 * Objects more than four tile widths behind the character have their coins reset and are
 * despawned, and ClearUpGroundObjects then drops inactive entries from the list. Reset returns
 * everything to the pool and restarts the counters.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class GroundSpawner : MonoBehaviour {

    public List<Transform> ground_objects = new List<Transform>();

    public GameObject ground_object;

    public PackedSprite ground_object_sprite;

    private int spawn_loop = 1, spawn_number;

    private float next_spawn_area;
    private float sprite_width;

    public GameController controller;
    public Transform character;

    public GameObject[] stage_1_objects, stage_2_objects, stage_3_objects;
    public GameObject[] stage_4_objects, stage_5_objects, stage_6_objects;

    public SpawnPool pool;

    [HideInInspector]
    public bool level_ended;

    public void Reset() {
        spawn_number = 0;
        spawn_loop = 1;

        sprite_width= ground_object_sprite.width;
        // Resets only the ground prefab's local position; spawned tiles get their own positions in
        // Update.
        ground_object.transform.localPosition = new Vector3(0, -11.7f, 0);

        foreach(Transform item in ground_objects) {
            LevelPart level_part = item.gameObject.GetComponent<LevelPart>();
            if (level_part != null) {
                level_part.ResetCoins();
            }
            pool.Despawn(item);
        }

        ClearUpGroundObjects();

        // Also resets coins on every object tagged "collider_objects" in the scene and deactivates
        // it; each of these needs a LevelPart component.
        GameObject[] collider_objects = GameObject.FindGameObjectsWithTag("collider_objects");
        for (int i = 0; i < collider_objects.Length; i++) {
            collider_objects[i].gameObject.GetComponent<LevelPart>().ResetCoins();
            if (collider_objects[i].active)
                collider_objects[i].SetActive(false);
        }

        ground_objects.Clear();

        // With spawn_number 0 this is minus half a tile width (width 20 gives -10), so the first
        // tile spawns almost at once; after it the threshold becomes 10.
        next_spawn_area = ground_object_sprite.width*spawn_number - ground_object_sprite.width*0.5f;

        level_ended = false;
    }

    void ClearUpGroundObjects() {
        for (int i = 0; i < ground_objects.Count; i++) {
            // Removing at i and then stepping i back makes the next pass recheck index i, which
            // now holds the following element.
            if (!ground_objects[i].gameObject.activeSelf || ground_objects == null) {
                ground_objects.Remove(ground_objects[i]);
                i--;
            }
        }
    }

    void Start () {
        Reset();
    }

    void SpawnColliders(GameObject obj) {
        GameObject g = pool.Spawn(obj).gameObject;
        g.GetComponent<LevelPart>().ResetCoins();
        // Segments are placed at y -8, above ground tiles at -11.7, at the same x as the tile just
        // spawned.
        g.transform.position = new Vector3(sprite_width*spawn_number, -8f, 0f);
        ground_objects.Add(g.transform);
    }

    void Update () {

        if (character.position.x > next_spawn_area && controller.InGame() && !level_ended) {

            spawn_number ++;
            spawn_loop --;

            next_spawn_area = ground_object_sprite.width*spawn_number - ground_object_sprite.width*0.5f;

            GameObject g = pool.Spawn(ground_object).gameObject;
            g.transform.position = new Vector3(sprite_width*spawn_number, -11.7f, 0f);
            ground_objects.Add(g.transform);

            // spawn_loop starts at 1, so segments come at spawns 1, 5, 9 and so on. Spawn 1 uses
            // stage 1, spawn 5 stage 2, spawns 9 and 13 stage 3, 17 and 21 stage 4, 25 and 29
            // stage 5, and spawn 33 stage 6.
            if (spawn_loop == 0) { // Spawn difficult objects every 4 spawns

                if (spawn_number > 30) { // 30
                    // With integer arguments Random.Range leaves out the upper bound, so the index
                    // runs from 0 to Length-1.
                    SpawnColliders(stage_6_objects[Mathf.RoundToInt(Random.Range(0, stage_6_objects.Length))]);
                } else if (spawn_number > 23) { // 23
                    SpawnColliders(stage_5_objects[Mathf.RoundToInt(Random.Range(0, stage_5_objects.Length))]);
                } else if (spawn_number > 15) { // 15
                    SpawnColliders(stage_4_objects[Mathf.RoundToInt(Random.Range(0, stage_4_objects.Length))]);
                } else if (spawn_number > 5) {
                    SpawnColliders(stage_3_objects[Mathf.RoundToInt(Random.Range(0, stage_3_objects.Length))]);
                } else if (spawn_number > 2) {
                    SpawnColliders(stage_2_objects[Mathf.RoundToInt(Random.Range(0, stage_2_objects.Length))]);
                } else if (spawn_number > 0) {
                    SpawnColliders(stage_1_objects[Mathf.RoundToInt(Random.Range(0, stage_1_objects.Length))]);
                }

                spawn_loop = 4;
            }
        }

        foreach(Transform item in ground_objects) {
            // With a width of 20 and the character at x 200, items with x below 120 go back to the
            // pool. Coins are reset first so a reused segment brings its pickups back.
            if (item.position.x < character.position.x - sprite_width*4 && item != null && item.gameObject.activeSelf) {
                LevelPart level_part = item.gameObject.GetComponent<LevelPart>();
                if (level_part != null) {
                    level_part.ResetCoins();
                }
                pool.Despawn(item);
            }
        }
        // Pruning waits until after the foreach, because changing a List during enumeration
        // throws.
        ClearUpGroundObjects();
    }
}
