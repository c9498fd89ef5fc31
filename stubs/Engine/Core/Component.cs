// Stand-in for the engine's Component, Behaviour and MonoBehaviour (coroutines, enabled state).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken, started, enabledWhenActive;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject?.transform;

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public override string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        /// <summary>
        /// Defaults includeInactive to true; Unity's overload without the flag finds components
        /// only on active GameObjects, so callers that omit it see inactive children here.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = true) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = true) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool enabledState = true;

        public bool enabled
        {
            get => enabledState;
            set
            {
                if (enabledState == value) return;
                enabledState = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabledState && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Starts even on an inactive GameObject, where Unity refuses and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
            coroutines.Remove(routine);
        }

        public void StopCoroutine(IEnumerator routine) => StopCoroutine(coroutines.Find(c => c.Root == routine));

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.Stop();
            coroutines.Clear();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }
}
