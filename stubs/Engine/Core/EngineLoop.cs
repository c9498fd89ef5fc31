// Stand-in for the engine's player loop: wakes objects, calls Start/FixedUpdate/Update/LateUpdate in engine
// order, runs coroutines and destroys objects on simulated, deterministic time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly List<(float time, Action action)> scheduled = new List<(float, Action)>();
        internal static bool loading;

        public static void Register(GameObject go) => objects.Add(go);

        public static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.IsAsset).ToList();

        /// <summary>Runs an action on a later frame, as a device callback or another thread would reach the game.</summary>
        public static void Schedule(float delay, Action action) => scheduled.Add((Time.time + delay, action));

        static bool Live(GameObject go) => !loading && !go.destroyed && !go.IsAsset && go.activeInHierarchy;

        public static void ComponentAdded(Component c)
        {
            if (Live(c.gameObject)) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.enabledWhenActive && c.gameObject.activeInHierarchy && !c.destroyed)
            {
                c.enabledWhenActive = true;
                Messages.Send(c, "OnEnable");
            }
        }

        static void Sleep(Component c, bool deactivated = true)
        {
            if (deactivated && c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (!c.enabledWhenActive) return;
            c.enabledWhenActive = false;
            Messages.Send(c, "OnDisable");
        }

        static IEnumerable<GameObject> Tree(GameObject go)
            => new[] { go }.Concat(go.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        public static void ActiveChanged(GameObject go, bool active)
        {
            if (loading || go.IsAsset) return;
            foreach (var g in Tree(go).ToList())
            {
                if (g.activeInHierarchy != active) continue;
                foreach (var c in g.components.ToList())
                    if (active) Wake(c); else Sleep(c);
            }
        }

        public static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b, false);
        }

        /// <summary>Ends scene loading: wakes every active object in creation order.</summary>
        public static void FinishLoading()
        {
            loading = false;
            foreach (var go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToList()) Wake(c);
        }

        public static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

        public static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) DestroyNow(comp.gameObject);
                else { DestroyComponent(comp); comp.gameObject.components.Remove(comp); }
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Sleep(c);
            if (c.awoken) Messages.Send(c, "OnDestroy");
            c.destroyed = true;
        }

        static IEnumerable<Behaviour> Running()
            => SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>())
                .Where(b => b.enabled && b.awoken && !b.destroyed).ToList();

        static void Call(string message)
        {
            foreach (var b in Running())
                if (b.isActiveAndEnabled && !b.destroyed && b.started && b is MonoBehaviour) Messages.Send(b, message);
        }

        static void StartPending()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var pending = Running().Where(b => !b.started).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    var result = Messages.Send(b, "Start");
                    if (result is System.Collections.IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var mb in SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (var co in mb.coroutines.ToList())
                    if (!mb.destroyed && mb.gameObject.activeInHierarchy) co.Resume(endOfFrame);
        }

        public static void Frame()
        {
            Time.Advance();
            StartPending();
            // FixedUpdate and the physics step run exactly once per frame here, each advanced by
            // fixedDeltaTime, while Unity runs them as many times as whole fixed steps fit into
            // the elapsed time, which can be zero or several in one frame.
            Call("FixedUpdate");
            Physics.Simulate(Time.fixedDeltaTime);
            Call("Update");
            RunCoroutines(false);
            foreach (var s in scheduled.Where(s => s.time <= Time.time).ToList())
            {
                scheduled.Remove(s);
                try { s.action(); } catch (Exception e) { Debug.LogException(e); }
            }
            Call("LateUpdate");
            RunCoroutines(true);
            foreach (var d in pendingDestroy.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] methods of the given assemblies.</summary>
        public static void RunInitializers(IEnumerable<Assembly> assemblies)
        {
            // Every marked method runs here, after Awake and OnEnable of the scene objects,
            // whatever load type the attribute names; Unity runs methods marked BeforeSceneLoad
            // before the scene objects are awoken.
            foreach (var m in assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
                Messages.Invoke(null, m);
        }
    }

    /// <summary>
    /// The host's handle on the engine (not part of the engine's script API): loads a scene built in code,
    /// marks prefab assets and plays frames.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Objects made until EndScene are the scene: they wake together, as a loaded scene does.</summary>
        public static void BeginScene() => EngineLoop.loading = true;

        public static void EndScene(params Assembly[] scripts)
        {
            EngineLoop.FinishLoading();
            EngineLoop.RunInitializers(scripts);
        }

        /// <summary>A GameObject outside the scene, as a prefab asset: never woken, only instantiated.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = components.Contains(typeof(RectTransform)) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.isAssetRoot = true;
            foreach (var t in components.Where(t => t != typeof(RectTransform))) go.AddComponent(t);
            return go;
        }

        public static void Frame() => EngineLoop.Frame();

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++) EngineLoop.Frame();
        }
    }
}
