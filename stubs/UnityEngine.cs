// Stand-in for the Unity engine: only the members the game's scripts call, each doing its plain work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unlike Unity, references to objects inside the copied hierarchy are not remapped to the
        /// copies, and arrays and lists are copied one level deep.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, active = original.active };
            copy.transform.position = original.transform.position;
            copy.transform.SetParent(parent);
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                for (var type = clone.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(clone);
                        if (value is Array array)
                            field.SetValue(clone, array.Clone());
                        else if (value is IList && value.GetType().IsGenericType)
                            field.SetValue(clone, Activator.CreateInstance(value.GetType(), value));
                    }
                }
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform.children)
                Instantiate(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// Destroys at once, where Unity waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
                Engine.roots.Remove(gameObject.transform);
                gameObject.Kill();
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(transform);
        }

        /// <summary>
        /// Unlike Unity, no OnEnable or OnDisable runs.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Engine.Walk(new[] { transform }).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// A tag that is not defined gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.ActiveObjects().FirstOrDefault(g => g.tag == tag);

        internal void Kill()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(c => c.gameObject.Kill());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.routines.Add((this, routine));
        }

        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: unlike Unity, a child's position does not follow its parent.
        /// </summary>
        public Vector3 position;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            (parent == null ? Engine.roots : parent.children).Remove(this);
            parent = newParent;
            (parent == null ? Engine.roots : parent.children).Add(this);
        }

        /// <summary>
        /// Rotation is ignored.
        /// </summary>
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) => this.position = position;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z})");
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public override string ToString() => FormattableString.Invariant($"RGBA({r}, {g}, {b}, {a})");
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// A System.Random seed yields other numbers than Unity's generator with the same seed.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum KeyCode { None, E }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag that Host checks, where Unity closes the built player.
        /// </summary>
        public static void Quit() => Engine.QuitCalled = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for this run only, where Unity saves values between runs.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out var value) ? value : "";
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Stays true until Stop, where Unity's turns false when a clip ends without looping.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class LineRenderer : Component
    {
        /// <summary>
        /// Fixed at two points, with no positionCount as in Unity.
        /// </summary>
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Canvas : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}
