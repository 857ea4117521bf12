// The PoolManager scripts' own scene, put together in code as its scene file would hold it: an
// "Audio" pool with its spawner, and a particles pool that a spawner and ParticleWaitTest share.
using System;
using System.Globalization;
using UnityEngine;
using PathologicalGames;

public class PoolScene {
    public SpawnPool audio, particles;
    public ReallySimpleParticleSpawner particle_spawner;

    static ParticleSystem Particles(string name, float duration) {
        var p = GameScene.Add<ParticleSystem>(name, prefab: true);
        p.duration = duration;
        p.gameObject.AddComponent<OnSpawnedExample>();
        return p;
    }

    public static PoolScene Build() {
        Engine.Clear();
        UnityEngine.Random.InitState(1);
        var s = new PoolScene();
        // Woken before the Audio pool, so its delegate is waiting when the pool is created.
        GameScene.Add<OnCreatedDelegateExample>("on_created");
        s.audio = GameScene.Add<SpawnPool>("audio");
        s.audio.poolName = "Audio";
        var audio_spawner = s.audio.gameObject.AddComponent<ReallySimpleAudioSpawner>();
        audio_spawner.prefab = GameScene.Add<AudioSource>("audio_source", prefab: true);
        audio_spawner.prefab.gameObject.AddComponent<OnSpawnedExample>();

        s.particles = GameScene.Add<SpawnPool>("particles");
        s.particles.poolName = "Particles";
        s.particle_spawner = GameScene.Add<ReallySimpleParticleSpawner>("particle_spawner");
        s.particle_spawner.transform.position = new Vector3(3, 1, 0);
        s.particle_spawner.poolName = "Particles";
        s.particle_spawner.prefab = Particles("sparks", 0.8f);
        var wait_test = GameScene.Add<ParticleWaitTest>("particle_wait_test");
        wait_test.particlesPoolName = "Particles";
        wait_test.particleSystemPrefab = Particles("smoke", 1.2f);
        GameScene.SwitchOn();
        return s;
    }

    public static void Frames(int n) {
        for (int i = 0; i < n; i++) Engine.Frame(1 / 60f);
    }

    /// <summary>
    /// Runs the frames, then prints each AudioSource that the Audio pool holds, with its pitch.
    /// </summary>
    public static void Run(int frames) {
        var s = Build();
        Frames(frames);
        foreach (Transform t in s.audio.transform)
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} pitch {1:0.00}", t.name, t.GetComponent<AudioSource>().pitch));
    }
}
