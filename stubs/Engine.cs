// A plain stand-in of the Unity engine, not the engine itself: the frame loop that the host drives
// with Step, box physics, time, input from the host and PlayerPrefs kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The host's scene builders, by build index.
        public static readonly List<Action> scenes = new List<Action>();
        public static int scene { get; private set; } = -1;
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static int? loading;
        static readonly HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<T> Live<T>() => components.ToArray().Where(c => c.gameObject.activeInHierarchy).OfType<T>();

        public static void Load(int index)
        {
            // Objects of the old scene are only marked destroyed. This stub sends no OnDestroy,
            // unlike Unity, which calls it on each object of an unloaded scene.
            foreach (Component c in components) c.destroyed = c.gameObject.destroyed = true;
            components.Clear();
            invokes.Clear();
            contacts.Clear();
            awoken.Clear();
            started.Clear();
            scene = index;
            scenes[index]();
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            AwakeAll();
            foreach (Behaviour b in Live<Behaviour>())
                if (b.enabled && started.Add(b)) Send(b, "Start");
            foreach (Behaviour b in Live<Behaviour>())
                if (b.enabled && started.Contains(b)) Send(b, "Update");
            for (var due = Due(); !(due.target is null); due = Due())
            {
                invokes.Remove(due);
                if (due.target) Send(due.target, due.method);
            }
            // Physics runs once a frame, after Update, with the frame's time. Unity steps physics
            // at a fixed interval, before Update.
            Physics(deltaTime);
            foreach (GameObject g in destroying.ToArray()) Remove(g);
            destroying.Clear();
            if (loading is int index)
            {
                loading = null;
                Load(index);
            }
        }

        static (MonoBehaviour target, string method, float time) Due() =>
            invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).FirstOrDefault();

        internal static void AwakeAll()
        {
            foreach (Component c in Live<Component>())
                if (awoken.Add(c)) Send(c, "Awake");
        }

        static void Send(Component c, string method, params object[] args) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);

        static void Message(GameObject g, string method, object arg)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) Send(b, method, arg);
        }

        static void Remove(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToArray()) Remove(child.gameObject);
            g.transform.SetParent(null);
            foreach (Component c in g.components)
            {
                components.Remove(c);
                c.destroyed = true;
            }
            g.destroyed = true;
        }

        // Colliders are boxes: the object's world position and world scale, rotation ignored.
        static Vector3 Half(Collider c)
        {
            Vector3 s = c.transform.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
        }

        // The distance, in lengths of d, at which a line from o enters the box from outside; infinity
        // when it does not. The box is grown by the half size of a moving box.
        internal static float Enter(Collider c, Vector3 grow, Vector3 o, Vector3 d)
        {
            Vector3 p = c.transform.position, h = Half(c) + grow;
            float[] from = { o.x - p.x, o.y - p.y, o.z - p.z }, dir = { d.x, d.y, d.z }, half = { h.x, h.y, h.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (dir[i] == 0)
                {
                    if (Math.Abs(from[i]) > half[i]) return float.PositiveInfinity;
                    continue;
                }
                float a = (-half[i] - from[i]) / dir[i], b = (half[i] - from[i]) / dir[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near >= 0 && near <= far ? near : float.PositiveInfinity;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = a.transform.position - b.transform.position, s = Half(a) + Half(b);
            const float touching = 1e-4f;
            return Math.Abs(d.x) <= s.x + touching && Math.Abs(d.y) <= s.y + touching && Math.Abs(d.z) <= s.z + touching;
        }

        static bool Solid((Collider a, Collider b) p) => !p.a.isTrigger && !p.b.isTrigger;

        // Bodies fall and move by their velocity, stopping where they would enter a solid collider
        // and staying while they touch one. Then the overlaps that began or ended send their messages.
        static void Physics(float deltaTime)
        {
            List<Collider> colliders = Live<Collider>().Where(c => c.enabled).ToList();
            foreach (Rigidbody body in Live<Rigidbody>())
            {
                if (body.useGravity) body.velocity += new Vector3(0, -9.81f * deltaTime, 0);
                Collider own = body.GetComponent<Collider>();
                Vector3 from = body.transform.position, move = body.velocity * deltaTime;
                if (move.magnitude == 0 || contacts.Any(p => (p.Item1 == own || p.Item2 == own) && Solid(p))) continue;
                float t = 1;
                if (own && own.enabled && !own.isTrigger)
                    foreach (Collider c in colliders.Where(c => c != own && !c.isTrigger))
                        t = Math.Min(t, Enter(c, Half(own), from, move));
                body.transform.position = from + move * t;
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) && Overlap(a, b)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Message(a.gameObject, "OnTriggerEnter", b);
                    Message(b.gameObject, "OnTriggerEnter", a);
                    continue;
                }
                foreach (Rigidbody body in new[] { a.GetComponent<Rigidbody>(), b.GetComponent<Rigidbody>() })
                    if (body) body.velocity = Vector3.zero;
                Message(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                Message(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
            }
            // Only trigger overlaps send an exit message. This stub never sends OnCollisionExit or
            // OnTriggerStay, both of which Unity sends.
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && !Solid(p)))
            {
                Message(a.gameObject, "OnTriggerExit", b);
                Message(b.gameObject, "OnTriggerExit", a);
            }
            contacts = now;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction / direction.magnitude;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public static class Physics
    {
        // The nearest collider in the mask that the ray enters from outside.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = float.PositiveInfinity;
            foreach (Collider c in Engine.Live<Collider>().Where(c => c.enabled && (layerMask >> c.gameObject.layer & 1) == 1))
            {
                float t = Engine.Enter(c, Vector3.zero, ray.origin, ray.direction);
                if (t < nearest && t <= maxDistance)
                {
                    nearest = t;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, transform = c.transform };
                }
            }
            return nearest < float.PositiveInfinity;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        internal Collision(GameObject other) => gameObject = other;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Holds only ints, kept in memory and lost when the program ends, unlike Unity, which
        /// keeps PlayerPrefs on the device.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    // Set by the host: the touches of this frame, the gyroscope and whether the device has one.
    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static Gyroscope gyro { get; } = new Gyroscope();
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public class Gyroscope
    {
        public bool enabled;
        /// <summary>
        /// The attitude is whatever the host sets, whether or not enabled is true. In Unity the
        /// gyroscope reports only once enabled.
        /// </summary>
        public Quaternion attitude = Quaternion.identity;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A settable true in this stub, unlike Unity, which reports whether the device has a
        /// gyroscope.
        /// </summary>
        public static bool supportsGyroscope = true;
    }

    // A portrait phone.
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, unlike Unity, which reports the actual display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }
}
