// Stand-in for the engine's Java bridge (AndroidJavaClass / AndroidJavaObject / AndroidJavaProxy /
// AndroidJavaRunnable): calls reach the Java-side stand-ins of this folder by class and method name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    /// <summary>Names the Java class a device-side stand-in plays.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal object target;
        internal Type type;

        internal AndroidJavaObject(object target, Type type) { this.target = target; this.type = type; }

        protected AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) => Invoke(target, methodName, args);

        public T Call<T>(string methodName, params object[] args) => (T)Unwrap(Invoke(target, methodName, args), typeof(T));

        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => (T)Unwrap(Invoke(null, methodName, args), typeof(T));

        public T GetStatic<T>(string fieldName)
        {
            var f = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return (T)Unwrap(f.GetValue(null), typeof(T));
        }

        object Invoke(object instance, string methodName, object[] args)
        {
            args = args ?? new object[0];
            var flags = (instance == null ? BindingFlags.Static : BindingFlags.Instance) | BindingFlags.Public | BindingFlags.NonPublic;
            // Takes the first method with the same name and argument count, while Unity builds a
            // JNI signature from the arguments' types, so overloads of equal length are told apart
            // there but not here.
            var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + type.Name + "." + methodName);
            var pars = m.GetParameters();
            var callArgs = args.Select((a, i) => a is AndroidJavaObject o && pars[i].ParameterType != typeof(AndroidJavaObject) ? o.target : a).ToArray();
            return m.Invoke(instance, callArgs);
        }

        static object Unwrap(object value, Type wanted)
        {
            if (value == null || wanted.IsInstanceOfType(value)) return value;
            if (wanted == typeof(AndroidJavaObject)) return new AndroidJavaObject(value, value.GetType());
            return Convert.ChangeType(value, wanted);
        }

        /// <summary>
        /// Does nothing, while Unity's Dispose releases the Java-side reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            type = typeof(AndroidJavaClass).Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttribute<JavaClassAttribute>()?.Name == className)
                ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
    }

    /// <summary>A C# object the Java side calls back by method name.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var m = GetType().GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            m?.Invoke(this, args);
            return null;
        }
    }
}
