// Stand-in for the Unity engine's own loop and scene loading, which the scripts never call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>The scenes of the build settings, by build index.</summary>
        public static string[] buildScenes = new string[0];
        /// <summary>The scene SceneManager.LoadScene asked for last; the host loads it and clears this.</summary>
        public static string RequestedScene;
        public static bool QuitCalled;

        internal static IEnumerable<GameObject> Walk(IEnumerable<Transform> transforms) =>
            transforms.Where(t => t.gameObject.activeSelf).SelectMany(t => Walk(t.children).Prepend(t.gameObject));

        /// <summary>Every active object in hierarchy order, parents before their children.</summary>
        public static List<GameObject> ActiveObjects() => Walk(roots).ToList();

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        public static void UnloadScene()
        {
            foreach (var root in roots.ToList())
                Object.Destroy(root.gameObject);
        }

        public static void Frame()
        {
            // Unlike Unity, which calls Awake as soon as an active object gets the component, this
            // stub defers Awake to the next Frame.
            foreach (var behaviour in Behaviours().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var behaviour in Behaviours().Where(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started && b.enabled))
                Call(behaviour, "Update");
            Resume(wait => wait == null || wait is WaitUntil until && until.predicate());
            Resume(wait => wait is WaitForEndOfFrame);
            keysDown.Clear();
        }

        static List<MonoBehaviour> Behaviours() => ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Call(MonoBehaviour behaviour, string method)
        {
            if (behaviour != null && behaviour.gameObject.activeInHierarchy)
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        static void Resume(Func<object, bool> due)
        {
            foreach (var entry in routines.ToList())
            {
                if (entry.owner == null)
                    routines.Remove(entry);
                else if (due(entry.routine.Current) && !entry.routine.MoveNext())
                    routines.Remove(entry);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => LoadScene(Engine.buildScenes[sceneBuildIndex]);

        /// <summary>
        /// This stub destroys the current objects at once and only records the name for Host to
        /// build; Unity completes the load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.UnloadScene();
            Engine.RequestedScene = sceneName;
        }
    }
}
