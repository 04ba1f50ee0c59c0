// Stand-in for the Unity engine: only the members that the game's scripts call, and the small part of
// the engine that runs scripts (scenes, frames, coroutines, invokes, messages). No physics, rendering or sound:
// what stands in for the device prints one line each time it acts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Num = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// This is true for any non-null reference; in Unity it is also false once the object has
        /// been destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T[] GetComponentsInChildren<T>() =>
            transform.Below().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// This only sets the flag. Unity would also send OnEnable or OnDisable to the object's
        /// behaviours, and nothing here calls those.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, adding a component calls no Awake or OnEnable. A behaviour's first
            // call is Start, in the next Engine.Frame in which its object is active.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) Engine.Call(behaviour, methodName, value);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }
        readonly List<Transform> children = new();

        public void SetParent(Transform parent)
        {
            // Unlike Unity, a previous parent keeps this transform in its children, and a null
            // parent throws instead of unparenting.
            this.parent = parent;
            parent.children.Add(this);
        }

        internal IEnumerable<Transform> Below() => children.SelectMany(c => c.Below()).Prepend(this);
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);
        public void StopCoroutine(IEnumerator routine) => Engine.Stop(routine);
        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));
        public static void print(object message) => Console.WriteLine(message);

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        public static readonly Dictionary<string, object> prefs = new();
        public static bool quit;
        internal static (string name, Action build)[] scenes;
        internal static int loaded, pending = -1;
        static readonly List<(IEnumerator routine, bool realtime, float at, int frame)> waiting = new();
        static int frame;
        static float scaledTime, realTime;

        public static string scene => scenes[loaded].name;

        public static void Start(params (string name, Action build)[] buildOrder)
        {
            scenes = buildOrder;
            prefs.Clear();
            quit = false;
            Time.timeScale = 1;
            Load(0);
        }

        public static bool Frame(float frameTime)
        {
            frame++;
            Time.deltaTime = frameTime * Time.timeScale;
            scaledTime += Time.deltaTime;
            realTime += frameTime;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in live.Where(b => b.gameObject.activeInHierarchy)) Call(behaviour, "Update");
            foreach (var w in waiting.ToList())
            {
                if (w.frame == frame || (w.realtime ? realTime : scaledTime) < w.at) continue;
                waiting.Remove(w);
                Run(w.routine);
            }
            if (pending < 0) return false;
            Load(pending);
            return true;
        }

        internal static void Run(IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            var wait = routine.Current as WaitForSeconds;
            var realtime = wait is WaitForSecondsRealtime;
            waiting.Add((routine, realtime, (realtime ? realTime : scaledTime) + (wait?.seconds ?? 0), frame));
        }

        internal static void Stop(IEnumerator routine) => waiting.RemoveAll(w => w.routine == routine);

        internal static void Call(MonoBehaviour behaviour, string methodName, params object[] args) =>
            behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);

        static void Load(int index)
        {
            objects.Clear();
            waiting.Clear();
            pending = -1;
            loaded = index;
            Console.WriteLine("scene " + scene + " loaded");
            scenes[index].build();
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 forward = new(0, 0, 1);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(float d, Vector3 a) => new(d * a.x, d * a.y, d * a.z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + maxDistanceDelta / distance * (target - current);
        }

        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new(Num.Quaternion.Identity);

        Quaternion(Num.Quaternion q) => (x, y, z, w) = (q.X, q.Y, q.Z, q.W);
        Num.Quaternion numeric => new(x, y, z, w);

        public static Quaternion LookRotation(Vector3 forward) => forward.magnitude == 0 ? identity
            : new(Num.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(forward.x, forward.z), MathF.Asin(-forward.y / forward.magnitude), 0));

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(Num.Quaternion.Lerp(a.numeric, b.numeric, Math.Clamp(t, 0, 1)));

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            var v = Num.Vector3.Transform(new Num.Vector3(point.x, point.y, point.z), rotation.numeric);
            return new(v.X, v.Y, v.Z);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new(random.NextSingle() * 2 - 1, random.NextSingle() * 2 - 1, random.NextSingle() * 2 - 1);
                while (v.magnitude > 1);
                return v;
            }
        }
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in Engine.prefs, which Engine.Start clears, so nothing persists from
        /// one boot to the next; Unity keeps prefs across launches.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Engine.prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Engine.prefs[key] = value;
        public static string GetString(string key) => Engine.prefs.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetString(string key, string value) => Engine.prefs[key] = value;
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loaded;
        public static void LoadLevel(int index) => Engine.pending = index;
        public static void LoadLevel(string name) => LoadLevel(Array.FindIndex(Engine.scenes, s => s.name == name));
        public static void OpenURL(string url) => Console.WriteLine("URL opened: " + url);

        /// <summary>
        /// Unity closes the player here. This stub only sets Engine.quit and prints, so
        /// Program.Step returns false, yet further calls would still run.
        /// </summary>
        public static void Quit()
        {
            Engine.quit = true;
            Console.WriteLine("quit");
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class Animation : Component
    {
        public void Play(string animation) => Console.WriteLine(gameObject.name + " plays " + animation);
    }

    public class Animator : Component
    {
        readonly HashSet<string> triggers = new();

        /// <summary>
        /// A trigger name is printed only the first time it is set on this animator; Unity's
        /// SetTrigger sets the trigger again on every call.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (triggers.Add(name)) Console.WriteLine(gameObject.name + " animator trigger " + name);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound played: " + clip.name);
    }
}
