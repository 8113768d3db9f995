// Stand-in for the Unity engine: Object, GameObject, Component, Transform, MonoBehaviour and the renderers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object compares equal to null and tests false, as in Unity.
    /// </summary>
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// This gives the bare name, while Unity's ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>Copies a whole hierarchy into the scene and returns the copy of what it was given.</summary>
        public static Object Instantiate(Object original) { return Scene.Clone(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Scene.Clone(original); }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (obj) Scene.DestroyLater(obj); }

        public static void DestroyImmediate(Object obj) { if (obj) Scene.DestroyNow(obj); }

        /// <summary>There is one scene and no level loading, so every object already stays.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return Scene.FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return Scene.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum Space
    {
        World,
        Self
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        private bool active = true;
        private readonly Transform ownTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            ownTransform = new Transform();
            ownTransform.Attach(this);
            components.Add(ownTransform);
            if (inScene)
                Scene.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return inScene && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void SetActiveQuietly(bool value) { active = value; }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            // In this stub, only turning an object on calls anything. Turning it off just clears
            // the flag, while Unity also calls OnDisable on the object's scripts.
            if (value)
                Scene.Awaken(this);
        }

        /// <summary>Finds an active object in the scene by its name.</summary>
        public static GameObject Find(string name)
        {
            // This stub compares a name that contains '/' as a whole name. Unity reads such a name
            // as a path down the hierarchy.
            return Scene.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type requiredType in required.types)
                    if (requiredType != null && GetComponent(requiredType) == null)
                        AddComponent(requiredType);

            var component = (Component)Activator.CreateInstance(type, true);
            Serialization.CreateSerializableFields(component);
            component.Attach(this);
            components.Add(component);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && inScene)
            {
                Scene.behaviours.Add(behaviour);
                if (activeInHierarchy)
                    Scene.Awaken(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>() where T : class { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        /// <summary>This object first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class
        {
            return GetComponentInChildren(typeof(T), includeInactive) as T;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            // This stub returns a component on the object itself even when that object is
            // inactive. Unity returns components only from active objects unless includeInactive
            // is set.
            Component own = GetComponent(type);
            if (own != null)
                return own;
            foreach (Transform child in transform.children)
            {
                if (!includeInactive && !child.gameObject.activeSelf)
                    continue;
                Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive) where T : class
        {
            // The object's own components are collected even when it is inactive. Unity leaves
            // them out unless includeInactive is set.
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
                if (includeInactive || child.gameObject.activeSelf)
                    child.gameObject.CollectInChildren(found, includeInactive);
        }

        /// <summary>Calls the named method on every script of this object and of its active children.</summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var receivers = GetComponentsInChildren<MonoBehaviour>();
            bool received = false;
            foreach (MonoBehaviour receiver in receivers)
                if (!receiver.destroyed)
                    received |= Scene.Invoke(receiver, methodName);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        internal void Attach(GameObject gameObject) { owner = gameObject; }

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class { return owner.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return owner.GetComponentsInChildren<T>(includeInactive); }

        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            owner.BroadcastMessage(methodName, options);
        }

        /// <summary>The old shortcut to this object's Renderer.</summary>
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        /// <summary>The old shortcut to this object's ParticleSystem.</summary>
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }

    /// <summary>
    /// Position and scale relative to the parent; the rotation is the object's own and is not
    /// composed with the parent's.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>Keeps the world position, as Unity does.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            position = world;
            if (gameObject.activeInHierarchy)
                Scene.Awaken(gameObject);
        }

        /// <summary>Parents without keeping the world position or waking anything: for copies and templates.</summary>
        internal void Link(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parentTransform.lossyScale;
                Vector3 offset = value - parentTransform.position;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position = position + (relativeTo == Space.Self ? rotation * translation : translation);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;

        public new Renderer renderer { get { return GetComponent<Renderer>(); } }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal bool done;
    }
}
