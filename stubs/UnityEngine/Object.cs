// Engine stand-in: a plain replacement of the Unity engine's object model (Object, GameObject,
// Component, Behaviour), written from the game's calls so that its scripts build and run without Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in the engine.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { if (!IsNull(obj)) Runtime.toDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object here marks its root to be kept, whereas Unity accepts only root
            // objects and warns for a child.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Runtime.Clone(original, position, rotation); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Runtime.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true, keepOnLoad, isAsset;
        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Runtime.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf_) return false;
                Transform p = transform.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }
        internal bool InScene { get { return !transform.root.gameObject.isAsset; } }

        /// <summary>
        /// This stub sends no OnEnable or OnDisable, unlike Unity. Turning on only runs Awake calls
        /// still due, and turning off only ends coroutines in the subtree.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            if (value) Runtime.AwakeTree(this);
            else Runtime.StopCoroutinesIn(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            if (typeof(Transform).IsAssignableFrom(type) || Runtime.NeedsRect(type))
            {
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
                if (typeof(Transform).IsAssignableFrom(type)) return transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Runtime.FillSerializedFields(c);
            components.Add(c);
            if (activeInHierarchy) Runtime.Awake(c);
            return c;
        }

        void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            t.gameObject = this;
            t.CopyFrom(old);
            components[components.IndexOf(old)] = t;
            transform = t;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        /// <summary>
        /// A name that no behaviour has is passed over silently here, whereas Unity by default
        /// requires a receiver and logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                Runtime.Call(b, methodName, value == null ? null : new[] { value });
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole here, whereas Unity reads a name with slashes as a path
            // through the hierarchy.
            return Runtime.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined just gives null here, unlike Unity, which throws for an
            // undefined tag.
            return Runtime.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in this stub, so setting it sends no OnEnable or OnDisable, which
        /// Unity does.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
