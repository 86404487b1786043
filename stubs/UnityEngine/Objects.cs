// A stand-in for the Unity engine: objects, components, behaviours, coroutines and the frame loop,
// with only the members the scripts in src/ and the host (example/Play) call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // Like the engine's, an object that is missing or has ended tests false.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's behaviours
        /// when it changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is called here, unlike Unity, which calls them during
            // AddComponent; a behaviour first runs at its Start in the next Frame.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // This object and its descendants, leaving out inactive ones.
        public T[] GetComponentsInChildren<T>() =>
            transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: moving a parent leaves its children's positions as they were, unlike
        /// Unity, where position is in world space and children follow their parent.
        /// </summary>
        public Vector3 position;
        public Vector3 eulerAngles;
        public Transform parent { get; private set; }
        readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Angles add up without wrapping, unlike Unity, whose eulerAngles reads back within 0 to
        /// 360.
        /// </summary>
        public void Rotate(Vector3 angles) => eulerAngles += angles;

        internal IEnumerable<Transform> SelfAndDescendants() => children.SelectMany(c => c.SelfAndDescendants()).Prepend(this);
    }

    // A box of the given size around its object's position, always a trigger.
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Contains(Vector3 p)
        {
            var c = transform.position;
            return Math.Abs(p.x - c.x) <= size.x / 2 && Math.Abs(p.y - c.y) <= size.y / 2 && Math.Abs(p.z - c.z) <= size.z / 2;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Collider> touching = new List<Collider>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => coroutine.done = true;

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction
    {
        // What a coroutine that yields this waits for, checked once a frame.
        internal virtual Func<bool> Arm() => () => true;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;

        internal override Func<bool> Arm()
        {
            var due = Time.time + seconds;
            return () => Time.time >= due;
        }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;

        internal override Func<bool> Arm() => predicate;
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator routine;
        internal bool done;
        internal int steppedInFrame;
        Func<bool> ready;

        internal Coroutine(IEnumerator routine) => this.routine = routine;

        internal bool Ready => !done && steppedInFrame < Engine.frame && ready();

        internal void Step()
        {
            steppedInFrame = Engine.frame;
            if (routine.MoveNext())
                ready = (routine.Current as YieldInstruction ?? new YieldInstruction()).Arm();
            else
                done = true;
        }

        internal override Func<bool> Arm() => () => done;
    }

    // The host's side of the engine: scenes and frames.
    public static class Engine
    {
        public const float FrameTime = 1 / 60f;
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        public static string scene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        internal static string sceneToLoad;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Reset()
        {
            Load(null);
            sceneBuilders.Clear();
            frame = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.held.Clear();
            Application.quitRequested = false;
        }

        // Ends the current scene's objects and their coroutines, then builds the named scene.
        public static void Load(string name)
        {
            objects.ForEach(o => { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); });
            objects.Clear();
            coroutines.Clear();
            sceneToLoad = null;
            scene = name;
            if (name != null)
                sceneBuilders[name]();
        }

        public static void Frame()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Live())
                EnterTriggers(b);
            foreach (var b in Live())
                Call(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (c.Ready)
                    c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var source in All<AudioSource>())
                source.Advance(FrameTime);
            if (sceneToLoad != null)
                Load(sceneToLoad);
        }

        static List<T> All<T>() => objects.SelectMany(o => o.components).OfType<T>().ToList();

        static IEnumerable<MonoBehaviour> Live() => All<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy);

        static void EnterTriggers(MonoBehaviour b)
        {
            var onEnter = b.GetType().GetMethod("OnTriggerEnter", AnyInstance);
            if (onEnter == null)
                return;
            // The behaviour's position alone, as a point, is tested against other active objects'
            // boxes, and it needs no collider or Rigidbody, unlike Unity; no OnTriggerStay or
            // OnTriggerExit is ever called.
            var now = All<Collider>().Where(c => c.gameObject != b.gameObject && c.gameObject.activeInHierarchy && c.Contains(b.transform.position)).ToList();
            foreach (var c in now.Except(b.touching))
                onEnter.Invoke(b, BindingFlags.DoNotWrapExceptions, null, new object[] { c }, null);
            b.touching = now;
        }

        static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, AnyInstance, Type.EmptyTypes)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}
