// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject, the engine's bridge to Java: a call goes to the
// C# stand-in of the named Java class in stubs/Java (namespace "Java." + the Java class name), methods and
// fields by name; an unknown class, method or field throws as the bridge does.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly Type type;
        private readonly object target;

        internal AndroidJavaObject(Type type, object target)
        {
            this.type = type;
            this.target = target;
        }

        private string JavaName { get { return type.FullName.Substring("Java.".Length).Replace('+', '$'); } }

        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, null, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, null, args)); }

        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, target, args)); }

        public T GetStatic<T>(string fieldName)
        {
            var field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + JavaName);
            return Wrap<T>(field.GetValue(null));
        }

        /// <summary>
        /// Empty here; Unity's Dispose frees the Java reference the object holds.
        /// </summary>
        public void Dispose() { }

        private object Invoke(string methodName, object self, object[] args)
        {
            args = (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.target : a).ToArray();
            var flags = BindingFlags.Public | BindingFlags.Static | (self != null ? BindingFlags.Instance : 0);
            // The first public method with a matching name and argument count wins, and argument
            // types are not compared, unlike Unity, which builds the Java signature from the
            // argument types.
            var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in class " + JavaName);
            try
            {
                return method.Invoke(method.IsStatic ? null : self, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Find(className), null) { }

        private static Type Find(string className)
        {
            var type = typeof(AndroidJavaClass).Assembly.GetType("Java." + className);
            if (type == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return type;
        }
    }
}
