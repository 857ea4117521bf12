// Stand-in for the Unity engine's frame loop and its static services (UnityEngine): Time, Input fed
// by the host, Screen, Application, Debug, Random, Mathf and PlayerPrefs. Engine is the host's entry:
// it runs one frame at a time, as the engine's player loop would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        /// <summary>
        /// Empties the scene, as loading a new one would.
        /// </summary>
        public static void Clear() {
            GameObject.all.Clear();
            Coroutine.running.Clear();
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.Clear();
            Application.hasQuit = false;
        }

        /// <summary>
        /// Time advances by seconds times Time.timeScale, the physics step runs, Start runs once
        /// before the first Update, Update runs on active objects, due coroutines go on, and the
        /// frame's key presses and touches are cleared.
        /// </summary>
        public static void Frame(float seconds) {
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Physics2D.Step(Time.deltaTime);
            var live = GameObject.all.Where(g => g.live).SelectMany(g => g.components).ToList();
            foreach (var c in live.Where(c => !c.started)) {
                c.started = true;
                c.Send("Start");
            }
            foreach (var c in live.Where(c => c.gameObject.live)) c.Send("Update");
            foreach (var r in Coroutine.running.ToArray())
                if (r.frame < Time.frameCount && Time.time >= r.resume_at) r.Step();
            Input.Clear();
        }
    }

    public static class Time {
        public static float deltaTime, timeScale = 1;
        internal static float time;
        internal static int frameCount;
    }

    public enum KeyCode { Space, Escape }

    public enum TouchPhase { Began }

    public struct Touch {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// Key presses and touches that the host gives for the next frame.
    /// </summary>
    public static class Input {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();

        public static void PressKey(KeyCode key) => keys.Add(key);
        public static void BeginTouch(Vector2 position) => touches.Add(new Touch { phase = TouchPhase.Began, position = position });

        internal static void Clear() {
            keys.Clear();
            touches.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(string name) => keys.Contains(Enum.Parse<KeyCode>(name, true));
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Screen {
        public static int width = 1280, height = 720;
    }

    public static class Application {
        public static int targetFrameRate;
        public static bool hasQuit;

        public static void Quit() => hasQuit = true;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Mathf {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    }

    /// <summary>
    /// Values kept across runs in a file: PLAYERPREFS_PATH, or .playerprefs in the home folder.
    /// </summary>
    public static class PlayerPrefs {
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static float GetFloat(string key, float defaultValue) =>
            Load().TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetFloat(string key, float value) {
            var prefs = Load();
            prefs[key] = value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }
}
