// Stand-in for the Unity engine (UnityEngine), not Unity itself: objects and components, transforms,
// Instantiate, a frame loop with simulated time that calls Awake and Start and runs coroutines and tweens,
// Resources reading the JSON data from the output's Resources folder, and plain holders for the rest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.ActiveComponents().OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Destruction is immediate here: the object and its subtree leave the scene list at once,
        /// while Unity delays it to the end of the frame; a destroyed component is only flagged and
        /// stays in its object's component list.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (var g in gameObject.Tree().ToList())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    GameObject.scene.Remove(g);
                }
                gameObject.transform.SetParent(null, false);
            }
        }

        /// <summary>
        /// Unlike Unity, the copy keeps the original's name with no "(Clone)" suffix, and only
        /// public fields are copied: references into the copied tree and arrays of them are
        /// remapped, but lists and other objects stay shared with the original.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var root = Copy(original is Component c ? c.gameObject : original as GameObject, map);
            foreach (var pair in map)
            {
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                }
            }
            root.transform.SetParent(parent, false);
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (var child in source.transform.children)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out var copy))
            {
                return copy;
            }
            if (value is Object[] array)
            {
                var copies = (Object[])array.Clone();
                for (var i = 0; i < copies.Length; i++)
                {
                    copies[i] = (Object)Remap(copies[i], map);
                }
                return copies;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public string tag;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        internal static IEnumerable<Component> ActiveComponents() => scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components);

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Includes components on inactive objects, whereas Unity's GetComponentsInChildren without
        /// arguments skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// An undefined tag simply finds nothing here and gives null, unlike Unity, which throws
        /// for a tag not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        /// <summary>
        /// Only parent positions are added here; Unity also applies the parents' rotation and
        /// scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);

        public void SetAsFirstSibling() => MoveTo(0);

        public void SetAsLastSibling() => MoveTo(parent.childCount - 1);

        private void MoveTo(int index)
        {
            parent.children.Remove(this);
            parent.children.Insert(index, this);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => EngineLoop.Step(this, routine);
    }

    public class ScriptableObject : Object
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true for good here, while in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animator : Component
    {
        public string trigger;

        public void SetTrigger(string name) => trigger = name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Gives the first camera on an active object, with no tag check, while Unity's Camera.main
        /// looks for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class ParticleSystem : Component
    {
        public float simulationSpeed = 1;
        public bool emissionEnabled = true;
        public bool isPlaying;

        public MainModule main => new MainModule { system = this };

        public EmissionModule emission => new EmissionModule { system = this };

        public void Play(bool withChildren) => isPlaying = true;

        public struct MainModule
        {
            internal ParticleSystem system;

            public float simulationSpeed { set => system.simulationSpeed = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled { set => system.emissionEnabled = value; }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Resources
    {
        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// A missing file throws here, while Unity's Resources.Load returns null.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Read(Path.Combine(Root, path + ".json")) as T;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Directory.GetFiles(Path.Combine(Root, path), "*.json").OrderBy(f => f).Select(Read).OfType<T>().ToArray();
        }

        private static Object Read(string file)
        {
            var json = File.ReadAllText(file);
            var script = JsonDocument.Parse(json).RootElement.GetProperty("m_Script").GetString();
            var type = typeof(Object).Assembly.GetTypes().First(t => t.Name == script);
            var asset = (Object)JsonSerializer.Deserialize(json, type, new JsonSerializerOptions { IncludeFields = true });
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    public static class EngineLoop
    {
        private static List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

        public static float time;

        public static bool Busy => routines.Count > 0 || DG.Tweening.DOTween.playing.Count > 0 || Behaviours().Any(b => !b.started);

        private static List<MonoBehaviour> Behaviours() => GameObject.ActiveComponents().OfType<MonoBehaviour>().ToList();

        /// <summary>
        /// Awake and Start both wait for the next Frame here, while Unity calls Awake as soon as an
        /// active object is created; Update and other messages are never sent.
        /// </summary>
        public static void Frame(float deltaTime = 0.05f)
        {
            time += deltaTime;
            var behaviours = Behaviours();
            foreach (var behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            var waiting = routines;
            routines = new List<(MonoBehaviour, IEnumerator, float)>();
            foreach (var (owner, routine, wake) in waiting)
            {
                if (owner == null || !owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (wake <= time)
                {
                    Step(owner, routine);
                }
                else
                {
                    routines.Add((owner, routine, wake));
                }
            }
            DG.Tweening.DOTween.Update(deltaTime);
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            Guard(() =>
            {
                if (routine.MoveNext())
                {
                    routines.Add((owner, routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
                }
            });
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, null));
            }
        }

        public static void Click(UI.Button button) => Guard(button.onClick.Invoke);

        internal static bool Guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.Log(e.GetBaseException());
                return false;
            }
        }

        internal static void Clear()
        {
            GameObject.scene.ToList().ForEach(Object.Destroy);
            routines.Clear();
            DG.Tweening.DOTween.playing.Clear();
        }
    }
}
