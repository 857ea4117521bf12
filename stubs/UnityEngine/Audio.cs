// Stand-in for the Unity engine's audio and particles (UnityEngine). No sound device is rebuilt:
// PlayOneShot prints the clip's name and volume. A particle system is alive for its duration after
// its object becomes active.
using System;

namespace UnityEngine {
    public class AudioClip : Object { }

    public class AudioSource : Component {
        public float volume = 1, pitch = 1;

        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound " + clip.name + " at volume " + volumeScale);
    }

    public class ParticleSystem : Component {
        public float duration = 1;
        float started_at;

        void OnEnable() => started_at = Time.time;

        public bool IsAlive(bool withChildren) => Time.time < started_at + duration;
    }
}
