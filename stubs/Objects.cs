// Stand-in for the Unity engine (4.x API): game objects and the components that the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj, float t = 0)
        {
            // Only a GameObject can be destroyed here, since the cast throws for anything else.
            // Unity's Destroy also removes a single component or an asset.
            Engine.destroys.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t));
        }

        // Copies the prefab's components with their field values into a new object of the level.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = (GameObject)original;
            GameObject copy = new GameObject(prefab.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Copies only the prefab's own components, not its children, and field references stay
            // as they are. Unity clones the whole hierarchy and points references inside it at the
            // copies.
            foreach (Component component in prefab.components.Skip(1))
                copy.Add(component.Copy());
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public static GameObject Find(string name) { return Engine.scene.FirstOrDefault(o => o.name == name); }
        public T AddComponent<T>() where T : Component, new() { return (T)Add(new T()); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public bool enabled = true;

        public Transform transform { get { return gameObject.transform; } }
        public Animation animation { get { return gameObject.animation; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Calls the method of that name, public or not, as the engine sends its messages.
        internal object Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method == null)
                return null;
            return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    // A child keeps its place beside its parent: it moves with it, but does not turn with it.
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 point) { rotation = Quaternion.LookRotation(point - position); }
    }

    // A sphere around the object's position.
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        /// <summary>
        /// No gravity or drag acts on bodies here, while Unity's Rigidbody falls under gravity by
        /// default.
        /// </summary>
        public Vector3 velocity;
        public float mass = 1;

        // A force acts for one physics step of 0.02 s; an impulse acts whole.
        public void AddRelativeForce(Vector3 force)
        {
            velocity = velocity + transform.rotation * force * (0.02f / mass);
        }

        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
        {
            Vector3 away = transform.position - (position - Vector3.up * upwardsModifier);
            float strength = force * Math.Max(0, 1 - away.magnitude / radius) * (mode == ForceMode.Impulse ? 1 : 0.02f);
            velocity = velocity + away.normalized * (strength / mass);
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance, remainingDistance;
        public Vector3 velocity;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void Stop()
        {
            destination = null;
            velocity = Vector3.zero;
        }

        /// <summary>
        /// The agent walks in a straight line to its destination, through anything in its way,
        /// while Unity's agent follows a path over the baked navigation mesh.
        /// </summary>
        internal void Walk(float dt)
        {
            if (destination == null)
                return;
            Vector3 way = destination.Value - transform.position;
            remainingDistance = way.magnitude;
            float step = Math.Min(speed * dt, remainingDistance - stoppingDistance);
            velocity = step > 0 ? way.normalized * speed : Vector3.zero;
            if (step > 0)
                transform.position = transform.position + way.normalized * step;
        }
    }

    public class AnimationState
    {
        public float time, speed = 1, length;
        public bool enabled;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] { get { return states[name]; } }
        public bool isPlaying { get { return states.Values.Any(s => s.enabled); } }

        public void AddClip(string name, float length) { states[name] = new AnimationState { length = length }; }
        public bool IsPlaying(string name) { return states[name].enabled; }

        // Starts the clip from its time and stops the others, which rewind.
        public void CrossFade(string name)
        {
            // The switch happens at once here, with no blending, while Unity fades between clips
            // over 0.3 s by default.
            foreach (KeyValuePair<string, AnimationState> state in states)
                if (state.Key != name)
                    Stop(state.Value);
            states[name].enabled = true;
        }

        public string Playing() { return states.FirstOrDefault(s => s.Value.enabled).Key; }

        internal void Advance(float dt)
        {
            foreach (AnimationState state in states.Values)
                if (state.enabled && (state.time += dt * state.speed) >= state.length)
                    Stop(state);
        }

        static void Stop(AnimationState state)
        {
            state.enabled = false;
            state.time = 0;
        }

        internal override Component Copy()
        {
            Animation copy = (Animation)base.Copy();
            copy.states = new Dictionary<string, AnimationState>();
            foreach (KeyValuePair<string, AnimationState> state in states)
                copy.AddClip(state.Key, state.Value.length);
            return copy;
        }
    }

    // Plays for its clip's length of game time; isPlaying holds from the call, the delay included.
    public class AudioSource : Behaviour
    {
        public float length = 1;
        float until;

        public bool isPlaying { get { return Time.time < until; } }

        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay) { until = Time.time + delay + length; }
        public void Stop() { until = 0; }
    }

    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f, fieldOfView = 60;

        /// <summary>
        /// Returns the first Camera in the scene here, while Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Engine.Components<Camera>().FirstOrDefault(); } }

        // World units across one pixel at one unit in front of the camera.
        float Scale { get { return MathF.Tan(fieldOfView * MathF.PI / 360) / (Screen.height / 2f); } }

        Vector3 View(Vector3 point)
        {
            return new Vector3((point.x - Screen.width / 2f) * Scale, (point.y - Screen.height / 2f) * Scale, 1);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            return transform.position + transform.rotation * View(point) * point.z;
        }

        public Ray ScreenPointToRay(Vector3 point)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(point.x, point.y, nearClipPlane)), transform.rotation * View(point));
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 way = point - transform.position;
            float z = Vector3.Dot(way, transform.rotation * Vector3.forward);
            float x = Vector3.Dot(way, transform.rotation * Vector3.right) / z / Scale;
            float y = Vector3.Dot(way, transform.rotation * Vector3.up) / z / Scale;
            return new Vector3(Screen.width / 2f + x, Screen.height / 2f + y, z);
        }
    }
}
