// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts. Messages (Awake, Start,
// Update, ...) are called by name (see Lifecycle, PlayerLoop); coroutines and Invoke run on the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        /// <summary>Runs the routine up to its first yield now; null (and an error) on an inactive object, as in Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!CanRunCoroutines()) return null;
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!CanRunCoroutines()) return null;
            var m = Lifecycle.FindMessage(GetType(), methodName, value == null ? 0 : 1) ?? Lifecycle.FindMessage(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutines.Start(this, routine, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        bool CanRunCoroutines()
        {
            if (destroyed) return false;
            if (gameObject != null && !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        // Invoke and InvokeRepeating run on scaled time; they go on while the script is disabled.
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        /// <summary>
        /// A repeatRate of zero or less is not rejected in this stub, so the entry fires once, like
        /// Invoke, whereas Unity throws a UnityException when the repeat rate is not above a small
        /// positive minimum.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invokes.CancelAll(this); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
        public bool IsInvoking() { return Invokes.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Invokes.IsInvoking(this, methodName); }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour target; public string method; public double due; public float rate; public bool cancelled; }
        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour target, string method, float delay, float rate)
        {
            if (target.destroyed) return;
            entries.Add(new Entry { target = target, method = method, due = Time.timeAsDouble + Math.Max(0f, delay), rate = rate });
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            foreach (var e in entries) if (e.target == (object)target && (method == null || e.method == method)) e.cancelled = true;
            entries.RemoveAll(e => e.cancelled);
        }

        internal static void CancelAll(MonoBehaviour target) { Cancel(target, null); }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return entries.Exists(e => !e.cancelled && e.target == (object)target && (method == null || e.method == method));
        }

        internal static void Run()
        {
            double now = Time.timeAsDouble;
            foreach (var e in entries.ToArray())
            {
                if (e.cancelled || e.due > now + 1e-9) continue;
                if (e.target.destroyed) { e.cancelled = true; continue; }
                if (e.rate > 0f) e.due += e.rate; else e.cancelled = true;
                var m = Lifecycle.FindMessage(e.target.GetType(), e.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                else Lifecycle.Invoke(e.target, m, Array.Empty<object>());
            }
            entries.RemoveAll(e => e.cancelled);
        }

        internal static void Clear() { entries.Clear(); }
    }
}
