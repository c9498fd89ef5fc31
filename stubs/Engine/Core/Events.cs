// Stand-in for the engine's UnityEvent: runtime listeners plus persistent listeners (target object and method
// name, with an optional fixed argument) as a scene wires them; Instantiate remaps persistent targets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
            public bool hasArgument;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        internal readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>What a scene file holds for this event: the host wires it (not part of the engine's script API).</summary>
        public void AddPersistentListener(Object target, string method) =>
            persistentCalls.Add(new PersistentCall { target = target, method = method });

        public void AddPersistentListener(Object target, string method, object argument) =>
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument, hasArgument = true });

        public int GetPersistentEventCount() => persistentCalls.Count;

        public void RemoveAllListeners() => listeners.Clear();

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistentCalls = persistentCalls.Select(c => new PersistentCall
            { target = remap(c.target), method = c.method, argument = c.argument, hasArgument = c.hasArgument }).ToList();
            return copy;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var call in persistentCalls.ToList())
            {
                if (call.target == null) continue;
                var methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == call.method).ToList();
                var m = call.hasArgument ? methods.FirstOrDefault(x => x.GetParameters().Length == 1)
                    : methods.FirstOrDefault(x => x.GetParameters().Length == args.Length) ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null) { Debug.LogError("No method " + call.method + " on " + call.target); continue; }
                var callArgs = m.GetParameters().Length == 0 ? null : call.hasArgument ? new[] { Convert.ChangeType(call.argument, m.GetParameters()[0].ParameterType) } : args;
                // An exception thrown by a call is logged and the next call still runs, here and
                // for the runtime listeners below, while in Unity the exception propagates out of
                // Invoke and the remaining listeners are skipped.
                try { m.Invoke(call.target, callArgs); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            foreach (var l in listeners.ToList())
            {
                try { l.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => InvokeAll(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }
}
