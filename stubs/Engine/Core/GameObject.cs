// Stand-in for the engine's GameObject: components, active state, tags, layers, lookups and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAssetRoot;
        bool activeSelfState = true;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            EngineLoop.Register(this);
            foreach (var t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>True for prefab assets, which live outside the scene and are never woken.</summary>
        internal bool IsAsset => transform.root.gameObject.isAssetRoot;

        public bool activeSelf => activeSelfState;

        public bool activeInHierarchy => activeSelfState && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfState == value) return;
            bool was = activeInHierarchy;
            activeSelfState = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this, activeInHierarchy);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// DisallowMultipleComponent is not checked, so a second component of such a type is added,
        /// where Unity refuses it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.CopyFrom(transform);
                components.Remove(transform);
                transform = rt;
                Attach(rt);
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        /// <summary>
        /// The includeInactive argument is ignored, so inactive children are always searched, while
        /// Unity's overload without the argument skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = true) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = true) => Descendants(this).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        static IEnumerable<GameObject> Descendants(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var d in Descendants(child.gameObject)) yield return d;
        }

        /// <summary>
        /// Only an exact name match is found, while Unity's GameObject.Find also accepts a path
        /// with slashes through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
            => EngineLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
            => EngineLoop.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in components.ToList())
            {
                if (!(c is MonoBehaviour)) continue;
                var m = Messages.Find(c.GetType(), methodName, 1) ?? Messages.Find(c.GetType(), methodName, 0);
                if (m == null) continue;
                received = true;
                Messages.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    /// <summary>Looks up and calls the engine messages (Awake, Update, OnTriggerEnter ...) a script declares.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            return cache[key] = m;
        }

        /// <summary>Calls a message; an exception is logged and the frame goes on, as in the engine.</summary>
        public static object Invoke(object target, MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        public static object Send(Component c, string name, params object[] args)
        {
            var m = Find(c.GetType(), name, args.Length);
            return m == null ? null : Invoke(c, m, args.Length == 0 ? null : args);
        }
    }
}
