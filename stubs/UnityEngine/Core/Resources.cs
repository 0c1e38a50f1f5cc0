// Stand-in for UnityEngine.Resources: the project has no Resources folder here, so loads find
// nothing (null, empty arrays); a built-in resource is a blank object of the asked type.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return null; }
        public static Object Load(string path, Type systemTypeInstance) { return null; }
        public static T Load<T>(string path) where T : Object { return null; }
        public static Object[] LoadAll(string path) { return new Object[0]; }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return (Object[])Array.CreateInstance(systemTypeInstance, 0); }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(); }

        public static Object GetBuiltinResource(Type type, string path)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = System.IO.Path.GetFileNameWithoutExtension(path);
            return o;
        }
        public static T GetBuiltinResource<T>(string path) where T : Object { return (T)GetBuiltinResource(typeof(T), path); }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest() { Complete(); }
        public Object asset { get { return null; } }
    }
}
