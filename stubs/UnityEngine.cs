// Stands in for the Unity engine (namespace UnityEngine): only the members that src/ calls, plus
// Engine, the part of the player that a host calls (scene, player loop, clicks and keys). It is a
// plain stand-in that lets the scripts run, not a rebuild of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string object_name;
        internal bool destroyed;

        public virtual string name { get => object_name; set => object_name = value; }

        internal virtual bool alive => !destroyed;

        static bool Missing(Object o) => o is null || !o.alive;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) =>
            Missing(a) || Missing(b) ? Missing(a) && Missing(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && Missing(this);

        public override int GetHashCode() => base.GetHashCode();

        // Clones the whole object with its components and children; the clone keeps the name.
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            Clone(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                Remap(pair.Value, map);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { tag = source.tag };
            clone.active = source.active;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                copy.started = false;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
                Clone(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        // References into the cloned tree point at the clone's parts; events are the clone's own.
        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (var type = copy.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(copy);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                        field.SetValue(copy, mapped);
                    else if (value is Events.UnityEvent e)
                        field.SetValue(copy, e.Copy());
                }
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.to_destroy.Add(obj);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool in_scene = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects that are not UI.
            transform = AddComponent<RectTransform>();
            Engine.scene.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        public static GameObject Find(string name) =>
            Engine.Live().FirstOrDefault(g => g.name == name);

        /// <summary>
        /// Any tag string works in this stub, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.Live().FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool alive => gameObject.alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // The object itself first, then its children, depth first.
        public T GetComponentInChildren<T>()
        {
            // Unlike Unity's default, this search also returns components on inactive children.
            var own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in transform)
            {
                var found = child.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        // The object itself first, then its parents.
        public T GetComponentInParent<T>()
        {
            var own = GetComponent<T>();
            return own != null || transform.parent is null ? own : transform.parent.GetComponentInParent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored, because this stub keeps no positions.
        /// </summary>
        public void SetParent(Transform new_parent, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = new_parent;
            new_parent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs at once to its first yield; the player loop resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Step(coroutine);
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resume_time;
        internal int resume_frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) => this.text = text;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    // A device stand-in: it makes no sound, and records each clip played for the host to report.
    public class AudioSource : Behaviour
    {
        public static readonly List<string> played = new List<string>();

        /// <summary>
        /// volumeScale is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip.name);
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public static Color magenta => new Color(1, 0, 1, 1);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public enum KeyCode { None, Space, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys_down.Contains(key);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The upper bound is excluded.
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        static string data_path = Path.GetFullPath("Saves");

        // A real folder, created when it is asked for; the host may point it elsewhere.
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(data_path).FullName;
            set => data_path = value;
        }

        /// <summary>
        /// This only sets a flag for the host to read, where Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    // Reads files under a Resources folder on disk; a file is matched by its path without extension.
    public static class Resources
    {
        public static string root = "Resources";

        static Object Asset(Type type, string file)
        {
            var asset = type == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        static IEnumerable<string> Files(string folder) =>
            Directory.Exists(Path.Combine(root, folder))
                ? Directory.GetFiles(Path.Combine(root, folder)).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                : Enumerable.Empty<string>();

        public static Object Load(string path)
        {
            var file = Files(Path.GetDirectoryName(path)).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            // Any file found here loads as a TextAsset, whatever it holds, while Unity returns the
            // asset's own type.
            return file is null ? null : Asset(typeof(TextAsset), file);
        }

        /// <summary>
        /// A type other than TextAsset comes back as an empty object that carries only the file's
        /// name, with no image or sound data.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            Files(path).Select(f => (T)Asset(typeof(T), f)).ToArray();
    }

    // The engine's own part, which the host calls: the scene, the player loop and input.
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> to_destroy = new List<Object>();
        internal static readonly HashSet<KeyCode> keys_down = new HashSet<KeyCode>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> clicks = new List<Action>();
        static int frame;

        static float time;
        public static bool quit;

        public static bool coroutinesPending => coroutines.Count > 0;

        // Starts an empty scene at time 0.
        public static void Reset()
        {
            scene.Clear();
            to_destroy.Clear();
            coroutines.Clear();
            clicks.Clear();
            AudioSource.played.Clear();
            time = 0;
            quit = false;
        }

        internal static IEnumerable<GameObject> Live() =>
            scene.Where(g => g.alive && g.in_scene && g.activeInHierarchy).ToList();

        // A prefab is kept out of the scene: it does not run and Find does not see it.
        public static void Prefab(GameObject prefab)
        {
            prefab.in_scene = false;
            foreach (Transform child in prefab.transform)
                Prefab(child.gameObject);
        }

        public static void Click(UI.Button button)
        {
            clicks.Add(button.onClick.Invoke);
            Frame();
        }

        // The key is down for one frame.
        public static void Press(KeyCode key)
        {
            keys_down.Add(key);
            Frame();
            keys_down.Clear();
        }

        // Advances game time to each waiting coroutine in turn, until none waits.
        public static void RunCoroutines()
        {
            while (coroutinesPending)
                Frame(Math.Max(0, coroutines.Min(c => c.resume_time) - time));
        }

        // One frame: Start for behaviours that have not started, clicks, Update, coroutines, and
        // then the destroys asked for during the frame.
        public static void Frame(float seconds = 0)
        {
            time += seconds;
            frame++;
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                // Start and Update are the only methods called, with no Awake, OnEnable or
                // LateUpdate as in Unity.
                Call(b, "Start");
            }
            var input = clicks.ToList();
            clicks.Clear();
            input.ForEach(click => click());
            foreach (var b in Behaviours().Where(b => b.started))
                Call(b, "Update");
            foreach (var c in coroutines.Where(c => c.resume_time <= time && c.resume_frame < frame).ToList())
            {
                coroutines.Remove(c);
                // A coroutine stops only when its owner is destroyed, not when its object is
                // deactivated, as it would in Unity.
                if (c.owner.alive)
                    Step(c);
            }
            foreach (var obj in to_destroy.ToList())
                Kill(obj as GameObject ?? ((Component)obj).gameObject);
            to_destroy.Clear();
        }

        internal static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
                return;
            c.resume_time = time + (c.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            c.resume_frame = frame;
            coroutines.Add(c);
        }

        static List<MonoBehaviour> Behaviours() =>
            Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static void Call(MonoBehaviour behaviour, string method)
        {
            if (behaviour.alive)
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        static void Kill(GameObject obj)
        {
            obj.destroyed = true;
            obj.transform.SetParent(null, false);
            scene.Remove(obj);
            foreach (Transform child in obj.transform)
                Kill(child.gameObject);
        }
    }
}
