/*
 * Fills, by reflection, every serialized field left empty on the game's own MonoBehaviours under
 * the given roots. FillScene walks each component, SerializedFields picks the fields, and Fill
 * sets each empty field by its kind. Object fields go through Make, while strings, arrays and
 * lists get empty values. Serializable classes get new instances, which are then filled in turn.
 * Make reuses a child named after the field or a live singleton, and otherwise creates a child,
 * component, ScriptableObject or constructed object; every recursion carries a depth that stops at
 * MaxDepth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// Does what the scene files did: fills each serialized field that the scene left unassigned.
    /// A UnityEngine.Object field gets an object of its type: a child named like the field if the
    /// scene has one, the scene's singleton of that type, or a new child named after the field;
    /// lists and arrays start empty, strings empty, serializable classes new. Only the game's own
    /// classes are filled: the stand-ins' components keep their defaults.
    /// </summary>
    public static class Inspector
    {
        /// <summary>
        /// This bound on nesting stops a type whose fields lead back to itself from creating
        /// children forever.
        /// </summary>
        const int MaxDepth = 6;

        public static void FillScene(IEnumerable<GameObject> roots)
        {
            // Both enumerations are copied with ToList first, because Fill adds children and
            // components while they are being walked.
            foreach (var root in roots.ToList())
                foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
                    Fill(c, c.gameObject, 0);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Walks up the base types only while they live in GUIPanel's assembly, so fields of
            // Unity's own base classes are never touched.
            for (var t = type; t != null && t.Assembly == typeof(GUIPanel).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
        }

        static void Fill(object target, GameObject owner, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                var type = f.FieldType;
                var value = f.GetValue(target);
                if (typeof(Object).IsAssignableFrom(type))
                {
                    // The cast uses Unity's == operator, so a destroyed object also counts as
                    // empty. Abstract types and the bare Object, Component and MonoBehaviour are
                    // skipped because no concrete type can be picked for them.
                    if (value as Object == null && !type.IsAbstract && type != typeof(Object) && type != typeof(Component) && type != typeof(MonoBehaviour) && depth < MaxDepth)
                        f.SetValue(target, Make(type, f.Name, owner, depth));
                }
                else if (value == null && type == typeof(string))
                    f.SetValue(target, string.Empty);
                else if (value == null && type.IsArray)
                    f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (value == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(type));
                else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type) && depth < MaxDepth)
                {
                    // A serializable class without a parameterless constructor stays null. An
                    // instance that already exists is still filled, one level deeper.
                    if (value == null && type.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(target, value = Activator.CreateInstance(type));
                    if (value != null)
                        Fill(value, owner, depth + 1);
                }
            }
        }

        static Object Make(Type type, string fieldName, GameObject owner, int depth)
        {
            // A field named "m_button" becomes "button", so the child looked up or made is named
            // "button".
            string name = fieldName.TrimStart('_').StartsWith("m_") ? fieldName.Substring(2) : fieldName;
            if (type == typeof(GameObject))
                return Find(owner, name) ?? Child(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var named = Find(owner, name);
                var found = named != null ? named.GetComponent(type) : null;
                if (found != null)
                    return found;
                // A singleton is used only when no named child has the component; a singleton type
                // then reuses the first live instance of that type in the scene.
                if (IsSingleton(type) && (found = Object.FindObjectsOfType(type).FirstOrDefault() as Component) != null)
                    return found;
                var go = named ?? Child(owner, name);
                // Every GameObject already has a Transform, and a RectTransform may already exist,
                // so both are taken rather than added.
                var c = type == typeof(Transform) ? go.transform : type == typeof(RectTransform) ? go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>() : go.AddComponent(type);
                if (c is MonoBehaviour mb)
                    Fill(mb, go, depth + 1);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return ScriptableObject.CreateInstance(type);
            // Other Object types use the constructor with the fewest parameters, passing zero for
            // value types and null for everything else.
            var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).First();
            var obj = (Object)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            obj.name = name;
            return obj;
        }

        static bool IsSingleton(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.Name.Contains("Singleton"))
                    return true;
            return false;
        }

        static GameObject Find(GameObject owner, string name)
        {
            var t = owner.transform.Search(name);
            return t != null ? t.gameObject : null;
        }

        static GameObject Child(GameObject owner, string name)
        {
            var go = new GameObject(name);
            // The child gets a RectTransform before parenting when the owner has one, so UI
            // children stay in layout space.
            if (owner.GetComponent<RectTransform>() != null)
                go.AddComponent<RectTransform>();
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
