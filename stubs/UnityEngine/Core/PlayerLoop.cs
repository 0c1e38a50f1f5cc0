// Stand-in for the engine's main loop (not a Unity API: the player and the tests drive it). One
// RunFrame is one frame, in Unity's order: scene switch, pending Starts, FixedUpdate steps,
// Update, coroutines, Invokes, LateUpdate, end-of-frame coroutines, then the queued Destroys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
        internal static int loadDepth;

        /// <summary>The real time one frame stands for (unscaled); Time.deltaTime is this times Time.timeScale.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>True while RunFrame runs.</summary>
        public static bool InFrame { get; private set; }
        internal static bool inEndOfFrame;

        /// <summary>All live root objects, DontDestroyOnLoad ones included, in sibling order.</summary>
        public static GameObject[] RootObjects
        {
            get
            {
                var list = new List<GameObject>();
                foreach (var t in roots) if (!t.destroyed) list.Add(t.gameObject);
                return list.ToArray();
            }
        }

        /// <summary>Every live GameObject, in creation order.</summary>
        public static GameObject[] AllObjects { get { return objects.FindAll(g => !g.destroyed).ToArray(); } }

        /// <summary>
        /// Opens a loading bracket: objects made inside get no Awake/OnEnable until the matching
        /// EndLoad, which then runs them object by object, as a scene load does once all objects exist.
        /// </summary>
        public static void BeginLoad() { loadDepth++; }
        public static void EndLoad()
        {
            if (loadDepth == 0) return;
            if (--loadDepth == 0) Lifecycle.ActivatePending();
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f) delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + delay));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        /// <summary>Runs one frame.</summary>
        public static void RunFrame()
        {
            if (InFrame) throw new InvalidOperationException("RunFrame called from inside a frame");
            InFrame = true;
            try
            {
                Time.BeginFrame(FrameStep);
                Input.BeginFrame();
                WWW.PublishCompleted(FrameStep);
                SceneManagement.SceneManager.ProcessPending();
                RunStarts();
                while (Time.fixedTimeAsDouble + Time.fixedDeltaTime <= Time.timeAsDouble + 1e-6)
                {
                    Time.BeginFixedStep();
                    try
                    {
                        Broadcast("FixedUpdate");
                        Coroutines.AfterFixedUpdate();
                    }
                    finally { Time.EndFixedStep(); }
                }
                Broadcast("Update");
                Coroutines.AfterUpdate();
                Invokes.Run();
                Broadcast("LateUpdate");
                RenderCanvases();
                SafeInvoke(BeforeRender);
                inEndOfFrame = true;
                Coroutines.EndOfFrame();
                inEndOfFrame = false;
                ProcessDestroys();
                Input.EndFrame();
                Compact();
            }
            finally { InFrame = false; inEndOfFrame = false; }
        }

        /// <summary>Runs frames until this much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.unscaledTimeAsDouble + seconds - 1e-6;
            while (Time.unscaledTimeAsDouble < end) RunFrame();
        }

        /// <summary>Runs frames until the condition holds or the time (unscaled seconds) runs out; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.unscaledTimeAsDouble + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTimeAsDouble >= end) return false;
                RunFrame();
            }
            return true;
        }

        /// <summary>For tests: destroys every object (DontDestroyOnLoad ones too) and resets time, input and scenes.</summary>
        public static void Reset()
        {
            InFrame = false;
            inEndOfFrame = false;
            loadDepth = 0;
            DestroyAll(true);
            destroyQueue.Clear();
            delayedDestroys.Clear();
            pendingStarts.Clear();
            foreach (var so in scriptables.ToArray()) Lifecycle.DestroyNow(so);
            objects.Clear(); roots.Clear(); behaviours.Clear(); scriptables.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            Application.ResetState();
        }

        /// <summary>Destroys at once every root object (those marked DontDestroyOnLoad only when asked).</summary>
        internal static void DestroyAll(bool includeDontDestroy)
        {
            foreach (var t in roots.ToArray())
                if (!t.destroyed && (includeDontDestroy || !t.gameObject.dontDestroyOnLoad))
                    Lifecycle.DestroyNow(t.gameObject);
            destroyQueue.RemoveAll(o => o.destroyed);
            delayedDestroys.RemoveAll(p => p.Key.destroyed);
            Compact();
        }

        /// <summary>Calls a message on every live script of an active object (OnLevelWasLoaded and the like).</summary>
        internal static void BroadcastToAll(string message, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject != null && mb.gameObject.activeInHierarchy) Lifecycle.Call(mb, message, args);
        }

        /// <summary>Raised each frame after LateUpdate, where Unity renders (after the canvases are updated).</summary>
        public static event Action BeforeRender;

        static System.Reflection.MethodInfo forceUpdateCanvases;
        static bool canvasLookedUp;

        // Unity updates the UI canvases (layout, willRenderCanvases) before rendering each frame.
        static void RenderCanvases()
        {
            if (!canvasLookedUp)
            {
                canvasLookedUp = true;
                forceUpdateCanvases = typeof(PlayerLoop).Assembly.GetType("UnityEngine.Canvas")?.GetMethod("ForceUpdateCanvases", Type.EmptyTypes);
            }
            if (forceUpdateCanvases != null) Lifecycle.Invoke(null, forceUpdateCanvases, Array.Empty<object>());
        }

        internal static void SafeInvoke(Action action)
        {
            if (action == null) return;
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var b in batch)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started || !b.enableCalled) continue;
                    b.started = true;
                    var result = Lifecycle.Call(b, "Start");
                    if (result is System.Collections.IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enableCalled) continue;
                var m = Lifecycle.FindMessage(mb.GetType(), message);
                if (m != null) Lifecycle.Invoke(mb, m, Array.Empty<object>());
            }
        }

        static void ProcessDestroys()
        {
            double now = Time.timeAsDouble;
            for (int i = 0; i < delayedDestroys.Count; i++)
                if (delayedDestroys[i].Value <= now + 1e-9)
                {
                    if (!destroyQueue.Contains(delayedDestroys[i].Key)) destroyQueue.Add(delayedDestroys[i].Key);
                    delayedDestroys.RemoveAt(i--);
                }
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!obj.destroyed) Lifecycle.DestroyNow(obj);
            }
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            roots.RemoveAll(t => t.destroyed);
            scriptables.RemoveAll(s => s.destroyed);
        }
    }
}
