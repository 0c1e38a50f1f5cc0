// Stand-in for the engine's script messaging: Awake/OnEnable/Start/OnDisable/OnDestroy in Unity's
// order, found by name through reflection (public or not, inherited too), and object destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Reflection-based message dispatch and object lifetime. FindMessage caches the first matching
    /// method per type, name and argument count, searching base types up to Object. Activate and
    /// Disable use the awoken and enable flags so that Awake runs once and OnEnable and OnDisable
    /// alternate, and Start is queued in PlayerLoop. Destroying a GameObject first disables its
    /// whole subtree and stops its coroutines, then calls OnDestroy, then unlinks the objects and
    /// marks them destroyed.
    /// </summary>
    internal static class Lifecycle
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The message method declared on the type or a base, with no parameter (or one, when paramCount is 1).</summary>
        internal static MethodInfo FindMessage(Type type, string name, int paramCount = 0)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            lock (methods)
            {
                if (methods.TryGetValue(key, out found)) return found;
                for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(AnyInstance))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) { found = m; break; }
                    if (found != null) break;
                }
                methods[key] = found;
            }
            return found;
        }

        internal static bool HasMessage(object target, string name) { return FindMessage(target.GetType(), name) != null; }

        /// <summary>Calls a message if the object has it; an exception is logged, as Unity does, and the loop goes on.</summary>
        internal static object Call(object target, string name, params object[] args)
        {
            var m = FindMessage(target.GetType(), name, args.Length);
            if (m == null) return null;
            return Invoke(target, m, args);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (ArgumentException e) { Debug.LogException(e, target as Object); }
            return null;
        }

        /// <summary>
        /// When nothing receives the message this just returns false, while Unity's SendMessage by
        /// default logs an error.
        /// </summary>
        internal static bool SendMessage(GameObject go, string methodName, object value)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = FindMessage(c.GetType(), methodName, 1);
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    any = true;
                    Invoke(c, m, new[] { value });
                    continue;
                }
                m = FindMessage(c.GetType(), methodName, 0);
                if (m != null) { any = true; Invoke(c, m, new object[0]); }
            }
            return any;
        }

        /// <summary>The component is on an object that is (now) active: a first Awake, then OnEnable if enabled.</summary>
        internal static void Activate(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.destroyed || PlayerLoop.loadDepth > 0) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabledFlag && !b.enableCalled)
            {
                b.enableCalled = true;
                if (!b.started && !b.startQueued) { b.startQueued = true; PlayerLoop.pendingStarts.Add(b); }
                Call(b, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            var b = c as Behaviour;
            if (b == null || !b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        /// <summary>The object's activeInHierarchy changed: walk it and the children that follow it.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed || go.activeInHierarchy != nowActive) continue;
                if (nowActive) Activate(c);
                else
                {
                    Disable(c);
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (!child.destroyed && child.gameObject.activeSelfFlag && child.parentTransform == go.transform)
                    ActiveChanged(child.gameObject, nowActive);
        }

        /// <summary>Runs the Awake/OnEnable that a loading bracket held back, object by object.</summary>
        internal static void ActivatePending()
        {
            foreach (var root in PlayerLoop.roots.ToArray()) ActivateTree(root.gameObject);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && !b.destroyed && (!b.awoken || (b.enabledFlag && !b.enableCalled)) && go.activeInHierarchy) Activate(b);
            foreach (var child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                if (obj is ScriptableObject so)
                {
                    Call(so, "OnDisable");
                    Call(so, "OnDestroy");
                    PlayerLoop.scriptables.Remove(so);
                }
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.gameObject == null || c.gameObject.destroyed) { c.destroyed = true; return; }
            Disable(c);
            if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
            Finish(c);
            c.gameObject.components.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    Disable(c);
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                }
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
            if (go.destroyed) return;
            go.transform.Unlink();
            foreach (var g in all)
            {
                foreach (var c in g.components) Finish(c);
                g.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.transform.children) Collect(child.gameObject, all);
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.CancelAll(mb); }
            c.destroyed = true;
        }

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (var go in PlayerLoop.objects) if (!go.destroyed && (includeInactive || go.activeInHierarchy)) found.Add(go);
                return found;
            }
            foreach (var go in PlayerLoop.objects)
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (var so in PlayerLoop.scriptables) if (!so.destroyed && type.IsInstanceOfType(so)) found.Add(so);
            return found;
        }
    }
}
