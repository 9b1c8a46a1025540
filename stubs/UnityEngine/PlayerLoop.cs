// Plain stand-in for the Unity engine, which is not on these machines: the frame loop, coroutines,
// time, keys and scene loading, with only the members that src/ calls and the few that the start and
// the tests need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: runs frames as the engine does.</summary>
    public static class PlayerLoop
    {
        class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float until;
            public int frame;
        }

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Stopwatch clock = new Stopwatch();
        static float lastFrameSeconds;
        static int frame;

        /// <summary>A new run of the program: no objects, time running, keys up, preferences read from that file.</summary>
        public static void Reset(string prefsFile)
        {
            SceneManager.Unload(false);
            coroutines.Clear();
            Time.timeScale = 1f;
            Input.held.Clear();
            Input.pressed.Clear();
            Application.hasQuit = false;
            PlayerPrefs.Open(prefsFile);
        }

        /// <summary>
        /// One frame: a frame lasts 1/60 s with vertical sync, else 1/targetFrameRate, else as long as
        /// the last frame's work took. Start, Update, coroutines, OnGUI, then a requested scene load.
        /// </summary>
        public static void RunFrame()
        {
            Time.Advance(QualitySettings.vSyncCount == 1 ? 1f / 60
                : Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate
                : lastFrameSeconds);
            clock.Restart();
            frame++;
            Input.NextFrame();
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && Live(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(Live))
                Call(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null)
                    coroutines.Remove(coroutine);
                else if (frame >= coroutine.frame && Time.time >= coroutine.until && coroutines.Remove(coroutine))
                    Resume(coroutine);
            }
            GUI.labels.Clear();
            foreach (MonoBehaviour behaviour in behaviours.Where(Live))
                Call(behaviour, "OnGUI");
            SceneManager.LoadRequested();
            lastFrameSeconds = (float)clock.Elapsed.TotalSeconds;
        }

        static List<MonoBehaviour> Behaviours() =>
            SceneManager.roots.ToList().SelectMany(go => go.Tree()).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(MonoBehaviour behaviour) => behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        /// <summary>Calls a script's private message method by name, as the engine finds it.</summary>
        internal static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) =>
            Resume(new Coroutine { owner = owner, routine = routine });

        internal static void StopCoroutines(MonoBehaviour owner) => coroutines.RemoveAll(coroutine => coroutine.owner == owner);

        static void Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
                return;
            coroutine.until = Time.time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            coroutine.frame = frame + 1;
            coroutines.Add(coroutine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        static double scaled;

        public static float timeScale = 1f;
        public static float time => (float)scaled;
        public static float unscaledDeltaTime { get; private set; }

        internal static void Advance(float deltaTime)
        {
            unscaledDeltaTime = deltaTime;
            scaled += deltaTime * timeScale;
        }
    }

    public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, A, D, W, S, Escape, Return }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Stand-in only: a key goes down or up between frames; it counts as pressed on the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (!isDown)
                held.Remove(key);
            else if (held.Add(key))
                pressed.Add(key);
        }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>Stand-in only: Quit was called, so the start ends.</summary>
        public static bool hasQuit { get; internal set; }

        public static void Quit() => hasQuit = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }

        public GameObject[] GetRootGameObjects() => SceneManager.roots.ToArray();
    }

    public static class SceneManager
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int active;
        static int? requested;

        /// <summary>Stand-in only: the code that builds the scene with that build index.</summary>
        public static void Register(int buildIndex, Action build) => builders[buildIndex] = build;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => requested = sceneBuildIndex;

        internal static void LoadRequested()
        {
            if (!(requested is int index))
                return;
            requested = null;
            Unload(true);
            active = index;
            builders[index]();
        }

        internal static void Unload(bool keepKept)
        {
            foreach (GameObject go in roots.ToArray().Where(go => !(keepKept && go.kept)))
                go.Remove();
        }
    }
}
