// Stand-in for the Unity engine: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        [NonSerialized] internal readonly int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool destroyPending;
        private string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || obj.destroyPending)
                return;
            obj.destroyPending = true;
            Engine.pendingDestroy.Add(obj);
        }

        /// <summary>Components of the given type on active scene objects, in an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.sceneObjects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                result[i] = found[i];
            return result;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
                throw new ArgumentException("Instantiate takes a game object or a component");
            Dictionary<Object, Object> copies = Engine.CopyHierarchy(source, position, rotation, parent);
            return (T)copies[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        private bool active = true;
        private string objectTag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            isPrefab = Engine.prefabDepth > 0;
            Attach(new Transform());
            if (!isPrefab)
                Engine.sceneObjects.Add(this);
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            if (!isPrefab)
                Engine.sceneObjects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public string tag
        {
            get => objectTag;
            // Any string is accepted here, while Unity throws when the tag is not defined in the
            // project.
            set => objectTag = value;
        }

        public int layer { get; set; }

        public bool activeSelf => active;

        /// <summary>
        /// Internal here, though Unity's activeInHierarchy is public.
        /// </summary>
        internal bool activeInHierarchy
        {
            get
            {
                if (isPrefab || destroyed)
                    return false;
                for (Transform t = transform; t != null; t = t.parentTransform)
                    if (!t.gameObject.active)
                        return false;
                return true;
            }
        }

        internal void SetActiveQuietly(bool value) => active = value;

        /// <summary>
        /// Only turning on has an effect on callbacks here; Unity also calls OnDisable on the
        /// enabled behaviours when an object goes inactive in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
                Engine.Activate(this);
        }

        /// <summary>
        /// Adds a component; on an active scene object outside a scene build, its Awake and OnEnable run at
        /// once. A RectTransform takes the place of the Transform, as in Unity.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            if (component is RectTransform rect)
            {
                Transform old = transform;
                rect.CopyPlacement(old);
                components[0] = rect;
                rect.go = this;
                rect.parentTransform = old.parentTransform;
                if (old.parentTransform != null)
                    old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
                rect.children.AddRange(old.children);
                foreach (Transform child in rect.children)
                    child.parentTransform = rect;
                return component;
            }
            foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
                if (FindComponent(required.type) == null)
                    Attach((Component)Activator.CreateInstance(required.type, true));
            Attach(component);
            if (component is MonoBehaviour mb && Engine.buildDepth == 0 && activeInHierarchy)
                Engine.Wake(mb);
            return component;
        }

        internal void Attach(Component component)
        {
            component.go = this;
            components.Add(component);
        }

        private Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed)
                    return t;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>
        /// This object's components and those of its children active in the hierarchy (or of all its
        /// children when includeInactive is set), depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, true, includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found, bool root, bool includeInactive)
        {
            if (!root && !includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed)
                    found.Add(t);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, found, false, includeInactive);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.sceneObjects)
                if (!go.destroyed && go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        /// <summary>
        /// An undefined tag gives null here, while Unity throws for a tag that is not defined;
        /// FindGameObjectsWithTag below likewise gives an empty array instead of throwing.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.sceneObjects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.sceneObjects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
                    found.Add(go);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>
        /// Inactive parents are searched too, while Unity's GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            // Setting false sends nothing, while Unity calls OnDisable when an enabled behaviour
            // on an active object is disabled.
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (value && this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
                    Engine.Send(mb, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        /// <summary>Runs the named method up to its first yield, then once a frame after Update.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)Engine.Invoke(this, methodName, null);
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Advance(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
