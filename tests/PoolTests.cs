/*
 * Runs the pooling example scene and checks its spawners, its example callbacks and the reuse of
 * despawned instances. Each test builds a fresh PoolScene and advances it with PoolScene.Frames.
 * It then counts exact log lines in the captured output and lists the clones found under a pool's
 * transform.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class PoolTests : SceneTest {
    readonly PoolScene scene;

    public PoolTests() {
        scene = PoolScene.Build();
    }

    /// <summary>
    /// Escaping makes the dots and quotes in a logged line match literally.
    /// </summary>
    int Count(string line) => Regex.Matches(output.ToString(), Regex.Escape(line)).Count;

    /// <summary>
    /// Spawned instances sit as children of the pool, named after their prefab with "(Clone)".
    /// </summary>
    static Transform[] Instances(SpawnPool pool, string prefab) => pool.transform.Cast<Transform>().Where(t => t.name == prefab + "(Clone)").ToArray();

    [Fact]
    public void OnSpawnedExample_logs_each_spawn_and_despawn_with_the_pool() {
        PoolScene.Frames(320);
        Assert.Equal(3, Count("OnSpawned running for 'audio_source(Clone)' in pool 'Audio'."));
        Assert.Equal(3, Count("OnSpawned running for 'smoke(Clone)' in pool 'Particles'."));
        Assert.Equal(1, Count("OnDespawned unning for 'smoke(Clone)' in pool 'Particles'."));
    }

    [Fact]
    public void The_created_delegate_runs_once_with_the_audio_pool() {
        // The delegate runs during Build, before any frame, and never again.
        Assert.StartsWith("Delegate ran for pool Audio", output.ToString());
        PoolScene.Frames(300);
        Assert.Equal(1, Count("Delegate ran for pool"));
    }

    [Fact]
    public void The_audio_spawner_spawns_with_a_new_pitch_every_interval_and_reuses_despawned_sources() {
        PoolScene.Frames(250);
        var sources = scene.audio.transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>()).ToArray();
        Assert.Equal(3, sources.Length);
        Assert.All(sources, a => Assert.InRange(a.pitch, 0.7f, 1.4f));
        var pitch = sources[0].pitch;
        // After despawning one source, the count stays at 3 and that same source comes back active
        // with a new pitch, so no new instance is made.
        scene.audio.Despawn(sources[0].transform);
        PoolScene.Frames(120);
        Assert.Equal(3, scene.audio.transform.Cast<Transform>().Count());
        Assert.True(sources[0].gameObject.activeSelf);
        Assert.NotEqual(pitch, sources[0].pitch);
    }

    [Fact]
    public void The_particle_spawner_spawns_from_its_pool_every_interval_at_its_position() {
        PoolScene.Frames(150);
        var sparks = Instances(scene.particles, "sparks");
        Assert.Equal(3, sparks.Length);
        // Every spark is placed exactly at the spawner's position.
        Assert.All(sparks, t => Assert.Equal(scene.particle_spawner.transform.position, t.position));
    }

    [Fact]
    public void ParticleWaitTest_waits_for_its_emitter_then_despawns_and_respawns_the_same_instance() {
        PoolScene.Frames(180);
        // There is one smoke after 180 frames and two by 310. Ten frames later, one despawn is
        // logged, yet the same two instances remain and the second is active again, so it was
        // respawned.
        Assert.Single(Instances(scene.particles, "smoke"));
        PoolScene.Frames(130);
        var smoke = Instances(scene.particles, "smoke");
        Assert.Equal(2, smoke.Length);
        Assert.True(smoke[1].gameObject.activeSelf);
        PoolScene.Frames(10);
        Assert.Equal(1, Count("OnDespawned unning for 'smoke(Clone)'"));
        Assert.Equal(smoke, Instances(scene.particles, "smoke"));
        Assert.True(smoke[1].gameObject.activeSelf);
    }
}
