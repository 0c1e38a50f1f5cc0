// Stand-in for UnityEngine.Resources: the project has no Resources folder here, so loads find
// only what the player or a test put in with Add (else null, empty arrays); a built-in resource
// is a blank object of the asked type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> added = new List<KeyValuePair<string, Object>>();
        /// <summary>Not a Unity API: puts an asset at a path of the (stand-in) Resources folder.</summary>
        public static void Add(string path, Object asset) { added.Add(new KeyValuePair<string, Object>(path, asset)); }
        static Object Find(Object o, Type type) { return type.IsInstanceOfType(o) ? o : o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null; }
        static IEnumerable<Object> Found(string path, Type type)
        {
            foreach (var a in added)
                if (a.Value != null && (path.Length == 0 || a.Key == path || a.Key.StartsWith(path.TrimEnd('/') + "/")) && Find(a.Value, type) != null) yield return Find(a.Value, type);
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance) { foreach (var a in added) if (a.Key == path && a.Value != null && Find(a.Value, systemTypeInstance) != null) return Find(a.Value, systemTypeInstance); return null; }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { var found = new List<Object>(Found(path, systemTypeInstance)); var array = (Object[])Array.CreateInstance(systemTypeInstance, found.Count); found.ToArray().CopyTo(array, 0); return array; }
        public static T[] LoadAll<T>(string path) where T : Object { return (T[])LoadAll(path, typeof(T)); }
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
