/*
 * Scrolls background layers. For each prefab, Init spawns two copies from BGPool side by side, and
 * Update moves them against the character's x, scaled by that layer's speed. stage_counts[i]
 * counts how many widths a layer pair has been moved forward. When the first copy passes its own
 * width to the left, the count goes up and both copies move ahead one width, so the strip never
 * ends. Reset despawns the copies and rebuilds them.
 */
using UnityEngine;
using PathologicalGames;

public class ParallaxScrolling : MonoBehaviour {

    public GameObject[] parallax_objects;
    public Transform[] parallax_layers, parallax_layers_2;

    public float[] parallax_speed;
    public float[] parallax_widths;

    public float bg_scale = 0.5f;

    public Transform character;

    public int[] stage_counts;

    public void Reset() {
        for (int i = 0; i < parallax_layers.Length; i++) {
            PoolManager.Pools["BGPool"].Despawn(parallax_layers[i]);
            PoolManager.Pools["BGPool"].Despawn(parallax_layers_2[i]);
            stage_counts[i] = 0;
        }

        Init();
    }

    void Start () {
        Init();
    }

    void Init() {
        parallax_widths = new float[parallax_objects.Length];
        parallax_layers = new Transform[parallax_objects.Length];
        parallax_layers_2 = new Transform[parallax_objects.Length];
        stage_counts = new int[parallax_objects.Length];

        for (int i = 0; i < parallax_objects.Length; i++) {
            // A layer's width is the sprite width times bg_scale; a sprite width of 40 with
            // bg_scale 0.5 puts the second copy at x 20.
            parallax_widths[i] = parallax_objects[i].GetComponent<PackedSprite>().width*bg_scale;

            Transform t =  PoolManager.Pools["BGPool"].Spawn(parallax_objects[i]);
            t.parent = transform;
            // A z of 11+i places each later layer further back than the one before.
            t.localPosition = new Vector3(0, -8.9f, 11+i);
            parallax_layers[i] = t;

            Transform tt =  PoolManager.Pools["BGPool"].Spawn(parallax_objects[i]);
            tt.parent = transform;
            tt.localPosition = new Vector3(parallax_widths[i], -8.9f, 11+i);
            parallax_layers_2[i] = tt;

            stage_counts[i] = 0;
        }
    }

    void Update () {
        for (int i = 0; i < parallax_layers.Length; i ++) {
            parallax_layers[i].transform.localPosition = new Vector3(character.position.x*-parallax_speed[i]+parallax_widths[i]*stage_counts[i], parallax_layers[i].localPosition.y, parallax_layers[i].localPosition.z);
            parallax_layers_2[i].transform.localPosition = new Vector3(character.position.x*-parallax_speed[i]+parallax_widths[i]+parallax_widths[i]*stage_counts[i], parallax_layers[i].localPosition.y, parallax_layers[i].localPosition.z);

            // For example, with width 20, speed 0.5 and count 0, the first copy passes -20 once
            // the character is past x 40. The count then becomes 1, and the first copy moves to
            // where the second copy was. The count rises by at most one per frame.
            if (parallax_layers[i].transform.localPosition.x < -parallax_widths[i]) {
                stage_counts[i] ++;
            } 
        }
    }
}
