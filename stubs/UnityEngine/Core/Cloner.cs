// Stand-in for the engine's Instantiate: copies a GameObject tree (or a single asset object) with
// the fields of every component, remapping references into the original tree to the copy.
//
// Fields are copied public and private, inherited ones too: values shallowly, arrays, lists,
// dictionaries and sets as new collections, [Serializable] class instances as new instances.
// As Unity's serializer would, it leaves the copy's own (constructor) value for [NonSerialized]
// fields, delegates and events, and instances of non-serializable classes held by the game's
// scripts (a stand-in's own such fields are shared).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CopyTree(sourceGo, map, pairs);
            copy.name = sourceGo.name + "(Clone)";
            foreach (var pair in pairs) CopyComponent(pair.Key, pair.Value, map);

            var t = copy.transform;
            if (hasPose)
            {
                if (parent != null) { t.Unlink(); t.Link(parent, -1); }
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent != null)
            {
                if (worldSpace)
                {
                    t.localPosition = sourceGo.transform.position;
                    t.localRotation = sourceGo.transform.rotation;
                    t.localScale = sourceGo.transform.lossyScale;
                    t.SetParentSilently(parent);
                }
                else { t.Unlink(); t.Link(parent, -1); }
            }
            if (copy.activeInHierarchy) Lifecycle.ActivateTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name, false);
            map[source] = copy;
            var st = source.transform;
            var ct = (Transform)Activator.CreateInstance(st.GetType(), true);
            ct.CopyPoseFrom(st);
            copy.AttachTransform(ct);
            map[st] = ct;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.hideFlags = source.hideFlags;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = copy;
                copy.components.Add(nc);
                PlayerLoop.Register(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in st.children)
            {
                var cc = CopyTree(child.gameObject, map, pairs);
                cc.transform.Unlink();
                cc.transform.Link(ct, -1);
            }
            return copy;
        }

        static void CopyComponent(Component source, Component copy, Dictionary<object, object> map)
        {
            if (source is Behaviour sb) ((Behaviour)copy).enabledFlag = sb.enabledFlag;
            copy.hideFlags = source.hideFlags;
            CopyFields(source, copy, map);
        }

        static Object CloneAsset(Object original)
        {
            var type = original.GetType();
            var copy = (Object)New(type);
            copy.NewInstanceId();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map);
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            if (copy is ScriptableObject so)
            {
                PlayerLoop.scriptables.Add(so);
                Lifecycle.Call(so, "Awake");
                Lifecycle.Call(so, "OnEnable");
            }
            return copy;
        }

        static object New(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // The engine's own base classes keep their state (ids, hierarchy, lifecycle flags) apart.
        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject);
        }

        static FieldInfo[] CopiedFields(Type type)
        {
            lock (fieldCache)
            {
                FieldInfo[] cached;
                if (fieldCache.TryGetValue(type, out cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (!f.IsInitOnly || t.Assembly == stubs) && !IsDelegate(f.FieldType) && !IsDelegateCollection(f.FieldType))
                            list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        static bool IsDelegate(Type t) { return typeof(Delegate).IsAssignableFrom(t); }
        static bool IsDelegateCollection(Type t)
        {
            if (t.IsArray) return IsDelegate(t.GetElementType());
            return t.IsGenericType && Array.Exists(t.GetGenericArguments(), IsDelegate);
        }

        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            foreach (var f in CopiedFields(source.GetType()))
            {
                object value = f.GetValue(source);
                bool keep;
                var copied = CopyValue(value, map, f.DeclaringType, out keep);
                if (!keep) f.SetValue(copy, copied);
            }
        }

        /// <summary>The copy of one field's value; keep says "leave the copy's own value".</summary>
        static object CopyValue(object value, Dictionary<object, object> map, Type declaringType, out bool keep)
        {
            keep = false;
            if (value == null) return null;
            object mapped;
            if (value is Object uo) return map.TryGetValue(uo, out mapped) ? mapped : uo;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Type || value is Delegate) return value;
            if (type.IsValueType) return CopyStruct(value, map);
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Array array)
            {
                if (array.Rank != 1) return array.Clone();
                var na = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = na;
                for (int i = 0; i < array.Length; i++) na.SetValue(CopyElement(array.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                var def = type.GetGenericTypeDefinition();
                if (def == typeof(List<>) || def == typeof(HashSet<>) || def == typeof(Dictionary<,>))
                {
                    var nc = def == typeof(List<>) ? Activator.CreateInstance(type)
                        : Activator.CreateInstance(type, type.GetProperty("Comparer").GetValue(value));
                    map[value] = nc;
                    if (value is IDictionary dict)
                    {
                        var nd = (IDictionary)nc;
                        foreach (DictionaryEntry e in dict) nd[CopyElement(e.Key, map)] = CopyElement(e.Value, map);
                    }
                    else
                    {
                        var add = type.GetMethod("Add");
                        foreach (var e in (IEnumerable)value) add.Invoke(nc, new[] { CopyElement(e, map) });
                    }
                    return nc;
                }
                // Other generic collections, such as Queue or Stack, are handed over as the same
                // instance, so original and copy share it, unlike Unity, whose serializer skips
                // such fields and leaves the copy its own value.
                return value;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                var nc = New(type);
                // The map keeps an instance that several fields share as one shared copy and stops
                // cycles, unlike Unity's serializer without SerializeReference, which gives each
                // field its own instance.
                map[value] = nc;
                CopyFields(value, nc, map);
                return nc;
            }
            // A plain class instance: shared when a stand-in holds it, else the copy keeps its own.
            if (declaringType != null && declaringType.Assembly == stubs) return value;
            keep = true;
            return null;
        }

        static object CopyElement(object value, Dictionary<object, object> map)
        {
            bool keep;
            var copied = CopyValue(value, map, null, out keep);
            return keep ? value : copied;
        }

        static readonly Dictionary<Type, bool> structNeedsCopy = new Dictionary<Type, bool>();

        static object CopyStruct(object value, Dictionary<object, object> map)
        {
            var type = value.GetType();
            bool needs;
            lock (structNeedsCopy)
                if (!structNeedsCopy.TryGetValue(type, out needs))
                {
                    structNeedsCopy[type] = false;
                    needs = type.Assembly != stubs && type.Assembly != typeof(object).Assembly
                        && Array.Exists(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                            f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string));
                    structNeedsCopy[type] = needs;
                }
            if (!needs) return value;
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, CopyElement(f.GetValue(value), map));
            return copy;
        }
    }
}
