// Stand-in for the Unity engine (4.x API): the frame loop, time, input, physics and levels. The host
// hands it a builder for each level, loads one, sets each frame's input, steps frames and reads the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();
        public static List<string> screen = new List<string>();
        public static KeyValuePair<string, Action>[] levels;
        public static bool quit;
        internal static int loaded;
        internal static int? pending;
        internal static List<KeyValuePair<GameObject, float>> destroys = new List<KeyValuePair<GameObject, float>>();
        static List<Tuple<MonoBehaviour, IEnumerator, float, int>> coroutines = new List<Tuple<MonoBehaviour, IEnumerator, float, int>>();
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
        static HashSet<GameObject> visible = new HashSet<GameObject>();
        static int frame;

        // An object outside the level, to be copied by Instantiate; it never runs itself.
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            scene.Remove(prefab);
            return prefab;
        }

        public static void Load(int index)
        {
            scene.Clear();
            destroys.Clear();
            coroutines.Clear();
            touching.Clear();
            visible.Clear();
            loaded = index;
            levels[index].Value();
        }

        public static IEnumerable<T> Components<T>() { return scene.SelectMany(o => o.components.OfType<T>()).ToList(); }

        /// <summary>
        /// Every frame here lasts a fixed 0.02 s, and only Start, Update, OnGUI and the touch and
        /// visibility messages are sent. Unity's frames vary in length, and it also sends Awake,
        /// FixedUpdate, LateUpdate and other messages.
        /// </summary>
        public static void Frame(float step = 0.02f)
        {
            float dt = step * Time.timeScale;
            Time.time += dt;
            frame++;
            Start();
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>())
                if (behaviour.enabled && behaviour.started)
                    behaviour.Send("Update");
            foreach (var routine in coroutines.ToList())
                if (routine.Item4 < frame && Time.time >= routine.Item3)
                {
                    coroutines.Remove(routine);
                    if (scene.Contains(routine.Item1.gameObject))
                        Resume(routine.Item1, routine.Item2);
                }
            Start(); // what Update and the coroutines made starts before it moves
            foreach (Rigidbody body in Components<Rigidbody>())
                Fly(body, dt);
            foreach (NavMeshAgent agent in Components<NavMeshAgent>())
                agent.Walk(dt);
            Contacts();
            foreach (Animation animation in Components<Animation>())
                animation.Advance(dt);
            See();
            // As in Unity, a click gets an OnGUI pass of its own before the one that draws.
            if (Input.click != null)
                GUIPass();
            Input.click = null;
            GUIPass();
            foreach (var doomed in destroys.Where(d => Time.time >= d.Value).ToList())
            {
                destroys.Remove(doomed);
                scene.RemoveAll(o => Under(o.transform, doomed.Key));
            }
            Input.keys.Clear();
            Input.buttons.Clear();
            Input.axes.Clear();
            if (pending != null)
            {
                int level = pending.Value;
                pending = null;
                Load(level);
            }
        }

        static void Start()
        {
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>())
                if (behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    if (behaviour.Send("Start") is IEnumerator routine)
                        Resume(behaviour, routine);
                }
        }

        static void GUIPass()
        {
            screen.Clear();
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>())
                if (behaviour.enabled && behaviour.started)
                    behaviour.Send("OnGUI");
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
        static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                coroutines.Add(Tuple.Create(owner, routine, Time.time + (wait == null ? 0 : wait.seconds), frame));
            }
        }

        static bool Under(Transform transform, GameObject root)
        {
            return transform != null && (transform.gameObject == root || Under(transform.parent, root));
        }

        internal static IEnumerable<Collider> Colliders() { return Components<Collider>().Where(c => c.enabled); }

        // A body moves by its velocity and stops at the first solid collider on its way.
        static void Fly(Rigidbody body, float dt)
        {
            // A body here stops dead at what it hits and never bounces or slides, unlike Unity,
            // where bodies respond to collisions.
            Vector3 from = body.transform.position;
            float way = body.velocity.magnitude * dt;
            Collider own = body.collider;
            if (way == 0 || own == null)
                return;
            bool stopped = false;
            foreach (Collider other in Colliders())
            {
                float at = Physics.Hit(from, body.velocity.normalized, other.transform.position, own.radius + other.radius);
                if (other != own && !other.isTrigger && at >= 0 && at <= way)
                {
                    way = at;
                    stopped = true;
                }
            }
            body.transform.position = from + body.velocity.normalized * way;
            if (stopped)
                body.velocity = Vector3.zero;
        }

        // Tells both objects when two colliders start or stop touching.
        static void Contacts()
        {
            // Here any two enabled colliders within 0.01 of touching get these messages, even with
            // no Rigidbody on either. Unity sends them only when at least one collider of the pair
            // has a Rigidbody.
            List<Collider> all = Colliders().ToList();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (Vector3.Distance(all[i].transform.position, all[j].transform.position) <= all[i].radius + all[j].radius + 0.01f)
                        now.Add(Tuple.Create(all[i], all[j]));
            foreach (var pair in now.Except(touching))
                Touch(pair.Item1, pair.Item2, "Enter");
            foreach (var pair in touching.Except(now))
                Touch(pair.Item1, pair.Item2, "Exit");
            touching = now;
        }

        static void Touch(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Tell(a.gameObject, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)b : new Collision { gameObject = b.gameObject });
            Tell(b.gameObject, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)a : new Collision { gameObject = a.gameObject });
        }

        static void Tell(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
                behaviour.Send(message, args);
        }

        // OnBecameVisible / OnBecameInvisible as an object comes in front of the camera or leaves it.
        static void See()
        {
            // Here an object counts as seen when its position lies on screen and past the near
            // plane, whatever it is. Unity sends these messages only to objects with a Renderer,
            // judged by its bounds.
            Camera camera = Camera.main;
            if (camera == null)
                return;
            foreach (GameObject o in scene.ToList())
            {
                Vector3 point = camera.WorldToScreenPoint(o.transform.position);
                bool seen = point.z > camera.nearClipPlane && point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height;
                if (seen == visible.Contains(o))
                    continue;
                if (seen)
                    visible.Add(o);
                else
                    visible.Remove(o);
                Tell(o, seen ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }

    public static class Time
    {
        public static float time, timeScale = 1;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum KeyCode { Escape }

    // What the host sets for one frame: keys pressed, buttons held, axes and the GUI button clicked.
    public static class Input
    {
        public static HashSet<string> keys = new HashSet<string>(), buttons = new HashSet<string>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static string click;

        public static bool GetKeyDown(string name) { return keys.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key.ToString().ToLower()); }
        public static bool GetButton(string name) { return buttons.Contains(name); }

        public static float GetAxis(string name)
        {
            float value;
            axes.TryGetValue(name, out value);
            return value;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1024 by 768 in this stub, while in Unity these are the window's
        /// current size.
        /// </summary>
        public static int width = 1024, height = 768;
        public static bool showCursor = true;
    }

    public static class Application
    {
        public static string loadedLevelName { get { return Engine.levels[Engine.loaded].Key; } }

        // The level is built again at the end of the frame.
        public static void LoadLevel(int index) { Engine.pending = index; }
        public static void LoadLevel(string name) { LoadLevel(Array.FindIndex(Engine.levels, l => l.Key == name)); }
        public static void Quit() { Engine.quit = true; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.Colliders().Where(c => Vector3.Distance(c.transform.position, position) < radius + c.radius).ToArray();
        }

        // The nearest collider that the ray enters, skipping one that holds its origin.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            foreach (Collider c in Engine.Colliders())
            {
                float at = Hit(ray.origin, ray.direction, c.transform.position, c.radius);
                if (at >= 0 && (hitInfo.collider == null || at < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = at };
            }
            return hitInfo.collider != null;
        }

        // How far along the unit direction the point from origin enters the sphere; -1 when it
        // misses or starts inside.
        internal static float Hit(Vector3 origin, Vector3 direction, Vector3 centre, float radius)
        {
            Vector3 toCentre = centre - origin;
            float along = Vector3.Dot(toCentre, direction);
            float miss = Vector3.Dot(toCentre, toCentre) - along * along;
            if (toCentre.magnitude <= radius || along < 0 || miss > radius * radius)
                return -1;
            return along - MathF.Sqrt(radius * radius - miss);
        }
    }
}
