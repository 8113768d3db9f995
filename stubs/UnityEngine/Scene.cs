// Stand-in for the Unity engine: the one scene, its life cycle (Awake, Start, FixedUpdate, Update,
// coroutines, Destroy at the end of the frame, OnDestroy) and the copying that Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyLater = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Finds the script's method by name, whatever its access, on its class or a base class.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the method if the script has it; an exception is logged and the game goes on.</summary>
        internal static bool Invoke(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name);
            if (method == null)
                return false;
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + " in " + behaviour.GetType().Name + "." + name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
            return true;
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || behaviour.destroyed)
                return;
            behaviour.awoken = true;
            Invoke(behaviour, "Awake");
        }

        /// <summary>Wakes every script of an object that is now active, and of its active children.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                if (gameObject.activeInHierarchy)
                    Awaken(behaviour);
            foreach (Transform child in gameObject.transform.children.ToList())
                Awaken(child.gameObject);
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject gameObject in objects.ToList())
            {
                if (gameObject.destroyed || !gameObject.activeInHierarchy)
                    continue;
                if (type == typeof(GameObject))
                    yield return gameObject;
                else
                    foreach (Component c in gameObject.components)
                        if (!c.destroyed && type.IsInstanceOfType(c))
                            yield return c;
            }
        }

        internal static Object Clone(Object original)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var gameObject = original as GameObject;
            GameObject source = gameObject ?? ((Component)original).gameObject;

            var copies = new Dictionary<Object, Object>();
            // Every copy, the root included, keeps its source's name; Unity's Instantiate adds
            // "(Clone)" to the root copy's name.
            GameObject copy = CloneTree(source, copies);
            copy.transform.localPosition = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (var pair in copies)
                if (pair.Key is Component && !(pair.Key is Transform))
                    Serialization.CopyFields(pair.Key, pair.Value, copies);
            foreach (var behaviour in copies.Values.OfType<MonoBehaviour>())
                behaviours.Add(behaviour);
            Awaken(copy);
            return copies[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name, true);
            copy.SetActiveQuietly(source.activeSelf);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component component in source.components)
            {
                if (component is Transform || component.destroyed)
                    continue;
                var duplicate = (Component)Activator.CreateInstance(component.GetType(), true);
                duplicate.Attach(copy);
                copy.components.Add(duplicate);
                copies[component] = duplicate;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, copies);
                childCopy.transform.Link(copy.transform);
            }
            return copy;
        }

        internal static void DestroyLater(Object obj)
        {
            if (!destroyLater.Contains(obj))
                destroyLater.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            var gameObject = obj as GameObject;
            if (gameObject != null)
            {
                foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                    if (behaviour.awoken && !behaviour.destroyed)
                        Invoke(behaviour, "OnDestroy");
                if (gameObject.transform.parent != null)
                    gameObject.transform.parent.children.Remove(gameObject.transform);
                MarkDestroyed(gameObject);
                return;
            }
            var component = obj as Component;
            // Destroying a Transform silently does nothing here, where Unity logs an error; a
            // MonoBehaviour destroyed on its own gets no OnDestroy call here, though Unity calls
            // OnDestroy on it.
            if (component != null && !(component is Transform))
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component c in gameObject.components)
                c.destroyed = true;
            foreach (Transform child in gameObject.transform.children)
                MarkDestroyed(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Advance(coroutine);
            if (!coroutine.done)
                coroutines.Add(coroutine);
            return coroutine;
        }

        private static void Advance(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
                // Only WaitForSeconds delays a coroutine; any other yielded value, a nested
                // Coroutine or IEnumerator too, resumes it next frame, where Unity waits for a
                // nested coroutine to finish and knows further yield instructions such as
                // WaitForEndOfFrame.
                var wait = coroutine.routine.Current as WaitForSeconds;
                coroutine.wait = wait != null ? wait.seconds : 0f;
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogError(e.GetType().Name + " in a coroutine of " + coroutine.owner.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            // Only destruction and the object's active state are checked, not a script's enabled
            // flag, which Unity checks before calling Update or FixedUpdate.
            return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            while (true)
            {
                var pending = behaviours.Where(b => !b.started && b.awoken && Runs(b)).ToList();
                if (pending.Count == 0)
                    return;
                foreach (MonoBehaviour behaviour in pending)
                {
                    if (behaviour.started || !Runs(behaviour))
                        continue;
                    behaviour.started = true;
                    Invoke(behaviour, "Start");
                }
            }
        }

        private static void RunAll(string method)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
                if (behaviour.started && Runs(behaviour) && FindMethod(behaviour.GetType(), method) != null)
                    Invoke(behaviour, method);
        }

        /// <summary>One frame: Start where due, FixedUpdate, Update, coroutines, then late destruction.</summary>
        internal static void Frame()
        {
            RunStarts();
            // FixedUpdate runs exactly once per frame, right before Update, where Unity runs it on
            // its own fixed time step, zero or more times a frame; no LateUpdate is called in this
            // frame.
            RunAll("FixedUpdate");
            RunAll("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.done)
                    continue;
                if (!Runs(coroutine.owner))
                {
                    coroutine.done = true;
                    continue;
                }
                if (coroutine.wait > 0f)
                {
                    coroutine.wait -= Time.deltaTime;
                    if (coroutine.wait > 0.0001f)
                        continue;
                }
                Advance(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Object obj in destroyLater.ToList())
                if (obj)
                    DestroyNow(obj);
            destroyLater.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void Clear()
        {
            foreach (GameObject gameObject in objects.ToList())
                MarkDestroyed(gameObject);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyLater.Clear();
        }
    }

    /// <summary>
    /// What Unity's serializer keeps of a component: public and [SerializeField] fields.
    /// </summary>
    internal static class Serialization
    {
        private static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> found;
            if (fields.TryGetValue(type, out found))
                return found;
            found = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        found.Add(f);
            fields[type] = found;
            return found;
        }

        internal static FieldInfo Field(Type type, string name)
        {
            return SerializedFields(type).FirstOrDefault(f => f.Name == name);
        }

        /// <summary>[Serializable] classes of the engine's kind: neither engine objects, strings, lists nor delegates.</summary>
        internal static bool IsSerializableClass(Type type)
        {
            return type.IsClass && type.IsSerializable && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                && !typeof(IList).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);
        }

        /// <summary>Creates the [Serializable] objects that a new component's fields hold.</summary>
        internal static void CreateSerializableFields(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
                if (IsSerializableClass(f.FieldType) && f.GetValue(target) == null)
                {
                    object value = Activator.CreateInstance(f.FieldType, true);
                    CreateSerializableFields(value);
                    f.SetValue(target, value);
                }
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> copies)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                object value;
                if (Copy(f.GetValue(source), f.FieldType, copies, out value))
                    f.SetValue(target, value);
            }
        }

        /// <summary>
        /// References into the copied hierarchy point at the copy; [Serializable] objects and lists
        /// are copied; what the serializer does not keep is left as the new object made it.
        /// </summary>
        private static bool Copy(object value, Type type, Dictionary<Object, Object> copies, out object copy)
        {
            copy = value;
            if (value == null)
                return true;
            var engineObject = value as Object;
            if (engineObject != null)
            {
                Object mapped;
                if (copies.TryGetValue(engineObject, out mapped))
                    copy = mapped;
                return true;
            }
            if (type.IsValueType || value is string)
                return true;
            var list = value as IList;
            if (list != null)
            {
                Type elementType = type.IsArray ? type.GetElementType() : (type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object));
                IList duplicate = type.IsArray ? Array.CreateInstance(elementType, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    object element;
                    Copy(list[i], elementType, copies, out element);
                    if (type.IsArray)
                        duplicate[i] = element;
                    else
                        duplicate.Add(element);
                }
                copy = duplicate;
                return true;
            }
            if (IsSerializableClass(value.GetType()))
            {
                object duplicate = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, duplicate, copies);
                copy = duplicate;
                return true;
            }
            return false;
        }
    }
}
