// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no Java VM
// here, so a Java class is a C# stand-in registered under its Java name, and a call reaches its
// public method of the same name (static for CallStatic), as JNI would.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The Java classes this machine has, by their Java names.</summary>
        public static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "com.gardetia.SDK.Activity", typeof(Gardetia.SDK.Activity) },
        };

        protected readonly Type type;
        protected readonly object target;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            target = Activator.CreateInstance(type, args);
        }

        protected AndroidJavaObject(Type type, object target)
        {
            this.type = type;
            this.target = target;
        }

        protected static Type FindClass(string className)
        {
            Type type;
            if (!classes.TryGetValue(className, out type))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        protected object Invoke(object on, string methodName, object[] args)
        {
            args = args ?? new object[0];
            foreach (var method in type.GetMethods(BindingFlags.Public | (on == null ? BindingFlags.Static : BindingFlags.Instance)))
                if (method.Name == methodName && method.GetParameters().Length == args.Length)
                {
                    var parameters = method.GetParameters();
                    var converted = new object[args.Length];
                    for (int i = 0; i < args.Length; i++)
                        converted[i] = args[i] is IConvertible && parameters[i].ParameterType.IsPrimitive ? Convert.ChangeType(args[i], parameters[i].ParameterType) : args[i];
                    var result = method.Invoke(on, converted);
                    return result == null || result is AndroidJavaObject || result is string || result.GetType().IsPrimitive ? result : new AndroidJavaObject(result.GetType(), result);
                }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        public void Call(string methodName, params object[] args) { Invoke(target, methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(target, methodName, args); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }

        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(null, methodName, args); }
    }
}
